namespace Northwoods.GoWeb.Layout
{
using System.Collections;

/// <summary>
/// A graph of nodes and links, used by IGoLayout.
/// </summary>
public interface IGoLayoutNetwork
{
	/// <summary>
	/// Place all nodes and links from the input collection into this network,
	/// possibly restricting it to those that are "true nodes" and all connected links.
	/// </summary>
	void AddNodesAndLinksFromCollection(IGoCollection collection, bool onlytruenodes);

	/// <summary>
	/// Return a collection of all the nodes (GoObjects) and links (IGoLinks) in this network.
	/// </summary>
	IGoCollection GetNodesAndLinks(IGoCollection coll);

	/// <summary>
	/// Add a node and return a new IGoLayoutNetworkNode.
	/// </summary>
	IGoLayoutNetworkNode AddNode(GoObject node);

	/// <summary>
	/// Remove a node and all connected links from this network.
	/// </summary>
	void DeleteNode(GoObject node);
	/// <summary>
	/// Gets the IGoLayoutNetworkNode corresponding to a GoObject that may be a node.
	/// </summary>
	IGoLayoutNetworkNode FindNode(GoObject obj);

	/// <summary>
	/// Add a link and return a new IGoLayoutNetworkLink.
	/// </summary>
	IGoLayoutNetworkLink AddLink(IGoLink ilink);

	/// <summary>
	/// Remove a link from this network.
	/// </summary>
	void DeleteLink(IGoLink ilink);
	/// <summary>
	/// Gets the IGoLayoutNetworkLink corresponding to an IGoLink that may be a link.
	/// </summary>
	IGoLayoutNetworkLink FindLink(GoObject obj);

	/// <summary>
	/// Returns the number of nodes in this network.
	/// </summary>
	int NodeCount { get; }
	/// <summary>
	/// Returns the number of links in this network.
	/// </summary>
	int LinkCount { get; }
	/// <summary>
	/// Returns an IEnumerable of all of the nodes in this network.
	/// </summary>
	IEnumerable Nodes { get; }
	/// <summary>
	/// Returns an IEnumerable of all of the links in this network.
	/// </summary>
	IEnumerable Links { get; }
}

}
