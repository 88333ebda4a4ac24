/*
 * Keeps a diagram and two in-memory tables in step in both directions, using each node's or link's
 * UserFlags as the id of its table row. Document changes reach the tables through OnChanged, which
 * replays the edits of an undo-manager compound edit through UpdateData and the Add/Remove
 * helpers. Table changes reach the document through the six handlers hooked up in Init, each
 * editing the diagram inside its own transaction. Two flags stop each direction from echoing the
 * other, and Init must run before any change arrives.
 */
using System;
using Northwoods.Go;

namespace UpdateDemo
{
	// Implements a very simple Object-Database mapping scheme
	// The user data is stored in EntityNodes and RelationshipLinks;
	// those user objects just store the Database record ID in the UserFlags value.
	// The Document also handles updating the user data when the objects are modified.

	// tracking changes to the database

	[Serializable()]
	public class Document : GoDocument
	{
		/// <summary>
		/// The tables and flags are not serialized, so a deserialized document has no tables or
		/// handlers until Init is called on it.
		/// </summary>
		[NonSerialized()]
		private EntityTable myEntities;
		[NonSerialized()]
		private RelationshipTable myRelationships;
		/// <summary>
		/// True while a table handler is editing the document; UpdateData checks it so those edits
		/// are not copied back into the tables.
		/// </summary>
		[NonSerialized()]
		private bool myHandlingTableEvents;
		/// <summary>
		/// True while compound edits are being replayed into the tables; every table handler
		/// returns at once while it is set, so the events the replay raises do not edit the
		/// document again.
		/// </summary>
		[NonSerialized()]
		private bool myHandlingDocumentEvents;
		
		public Document() { }

		/// <summary>
		/// Stores both tables and subscribes to all three events of each; until this runs the table
		/// fields are null, and UpdateData, the Find methods and the Add/Remove helpers all read
		/// them.
		/// </summary>
		public void Init(EntityTable entities, RelationshipTable relationships)
		{
			myEntities = entities;
			myEntities.Inserted += myEntities_Inserted;
			myEntities.Updated += myEntities_Updated;
			myEntities.Deleted += myEntities_Deleted;

			myRelationships = relationships;
			myRelationships.Inserted += myRelationships_Inserted;
			myRelationships.Updated += myRelationships_Updated;
			myRelationships.Deleted += myRelationships_Deleted;
		}

		// undo/redo from command history can change the user data

		protected override void OnChanged(GoChangedEventArgs e)
		{
			// Only hints 108, 105 and 110 reach UpdateData: 108 replays with undo true, so edits
			// run backward and take their old values, while 105 and 110 replay forward with new
			// values.
			switch (e.Hint)
			{
				case 108:
					UpdateData(e.Object as GoUndoManagerCompoundEdit, true); break;
				case 105:
					UpdateData(e.Object as GoUndoManagerCompoundEdit, false); break;
				case 110:
					UpdateData(e.Object as GoUndoManagerCompoundEdit, false); break;
			}
			// The base call runs for every hint, after the tables have been updated.
			base.OnChanged(e);
		}

		private void UpdateData(GoUndoManagerCompoundEdit edits, bool undo)
		{
			// Edits made by a table handler came from the tables already, so copying them back is
			// skipped.
			if (myHandlingTableEvents) return;  // don't update data when handling table change events
			if (edits != null && edits.AllEdits != null)
			{
				// The old value is saved and restored rather than cleared, so a nested replay
				// leaves the flag as the outer caller set it.
				bool wasHandling = myHandlingDocumentEvents;
				myHandlingDocumentEvents = true;
				var edlist = edits.AllEdits;
				if (undo)
				{ //from back to first
					// Undo walks the edits in reverse, so a link added after its two nodes is
					// removed before them.
					for (int i = edlist.Count - 1; i >= 0; i--)
					{
						var ed = edlist[i] as GoChangedEventArgs;
						UpdateData(ed, undo);
					}
				}
				else
				{ //from first to last
					for (int i = 0; i < edlist.Count; i++)
					{
						var ed = edlist[i] as GoChangedEventArgs;
						UpdateData(ed, undo);
					}
				}
				myHandlingDocumentEvents = wasHandling;
			}
		}

		/// <summary>
		/// Maps one recorded change onto the tables. Hints 902 and 903 mirror each other: for 902 a
		/// forward replay adds the row and undo removes it, for 903 the reverse. Hint 901 copies
		/// one property, and GetPoint or GetValue with the undo flag picks the old value on undo
		/// and the new one otherwise.
		/// </summary>
		private void UpdateData(GoChangedEventArgs evt, bool undo)
		{
			// update the database to reflect changes to the document
			int hint = evt.Hint;
			switch (hint)
			{
				case 902:
					// update Database information
					if (evt.GoObject is EntityNode)
					{
						if (undo) RemoveEntityNode(evt.GoObject as EntityNode);
						else AddEntityNode(evt.GoObject as EntityNode);
					}
					else if (evt.GoObject is RelationshipLink)
					{
						if (undo) RemoveRelationshipLink(evt.GoObject as RelationshipLink);
						else AddRelationshipLink(evt.GoObject as RelationshipLink);
					}
					break;
				case 903:
					// update Database information
					if (evt.GoObject is EntityNode)
					{
						if (undo) AddEntityNode(evt.GoObject as EntityNode);
						else RemoveEntityNode(evt.GoObject as EntityNode);
					}
					else if (evt.GoObject is RelationshipLink)
					{
						if (undo) AddRelationshipLink(evt.GoObject as RelationshipLink);
						else RemoveRelationshipLink(evt.GoObject as RelationshipLink);
					}
					break;
				case 901:
					if (evt.GoObject != null)
					{
						int subhint = evt.SubHint;
						switch (subhint)
						{
							// Subhint 1001 copies the node's point into X and Y; each setter
							// raises Updated, which the table handlers ignore during the replay.
							case 1001:
								var pt = evt.GetPoint(undo);
								var node = evt.GoObject as EntityNode;
								if (node != null)
								{
									var ent = FindEntity(node);
									if (ent != null)
									{
										ent.X = pt.X;
										ent.Y = pt.Y;
									}
								}
								break;
							case 1302:
								// Subhints 1302 and 1303 set From or To to the UserFlags of the
								// node owning the port; a null port or one on a node that is not
								// an EntityNode leaves the row unchanged.
								var port1 = evt.GetValue(undo) as GoPort;
								var linkchanged1 = evt.GoObject.TopLevelObject as RelationshipLink;
								if (port1 != null && port1.Node is EntityNode && linkchanged1 != null)
								{
									var rel = FindRelationship(linkchanged1);
									if (rel != null) rel.From = (port1.Node as IGoGraphPart).UserFlags;
								}
								break;
							case 1303:
								var port2 = evt.GetValue(undo) as GoPort;
								var linkchanged2 = evt.GoObject.TopLevelObject as RelationshipLink;
								if (port2 != null && port2.Node is EntityNode && linkchanged2 != null)
								{
									var rel = FindRelationship(linkchanged2);
									if (rel != null) rel.To = (port2.Node as IGoGraphPart).UserFlags;
								}
								break;
							case 1501:
								{
									// Subhint 1501 carries a string; the top-level object decides
									// whether it becomes the entity's Name or the relationship's
									// Label.
									var newLabel = evt.GetValue(undo) as string;
									var node2 = evt.GoObject.TopLevelObject as EntityNode;
									if (newLabel != null && node2 != null)
									{
										var ent = FindEntity(node2);
										if (ent != null) ent.Name = newLabel;
									}
									else
									{
										var link = evt.GoObject.TopLevelObject as RelationshipLink;
										if (newLabel != null && link != null)
										{
											var rec = FindRelationship(link);
											if (rec != null) rec.Label = newLabel;
										}
									}
								}
								break;
						} // switch subhint
					} // changed something
					break;
			} // switch hint
		} // method

		/// <summary>
		/// A null node returns null, as does an id with no row, since the table's lookup returns
		/// null for missing keys.
		/// </summary>
		public Entity FindEntity(EntityNode node)
		{
			if (node != null)
				return myEntities.FindEntity(node.UserFlags);
			return null;
		}

		public Relationship FindRelationship(RelationshipLink link)
		{
			if (link != null)
				return myRelationships.FindRelationship(link.UserFlags);
			return null;
		}

		/// <summary>
		/// A node with UserFlags -1 makes the table allocate the next id, for example 1000 for the
		/// first entity, which is written back to the node so later lookups find it. Name and
		/// position are copied whether the row is new or existing.
		/// </summary>
		private void AddEntityNode(EntityNode node)
		{
			if (node == null) return;
			var ent = myEntities.FindEntity(node.UserFlags);
			if (ent == null)
			{
				// insert new entity
				ent = myEntities.NewEntity(node.UserFlags);
				node.UserFlags = ent.ID;
			}
			// update name, location
			ent.Name = node.Text;
			ent.X = node.Left;
			ent.Y = node.Top;
		}

		/// <summary>
		/// Deleting an id that has no row does nothing.
		/// </summary>
		private void RemoveEntityNode(EntityNode node)
		{
			if (node == null) return;
			myEntities.DeleteEntity(node.UserFlags);
		}
		
		/// <summary>
		/// Same scheme as AddEntityNode; an end that is not an EntityNode, or a mid label that is
		/// not GoText, leaves the row's values, which for a new row are -1 for From and To and the
		/// id string for Label.
		/// </summary>
		private void AddRelationshipLink(RelationshipLink link)
		{
			if (link == null) return;
			var rel = myRelationships.FindRelationship(link.UserFlags);
			if (rel == null)
			{
				// insert new relationship
				rel = myRelationships.NewRelationship(link.UserFlags);
				link.UserFlags = rel.ID;
			}
			// update from, to, label
			var fromnode = link.FromNode as EntityNode;
			if (fromnode != null)
				rel.From = fromnode.UserFlags;
			var tonode = link.ToNode as EntityNode;
			if (tonode != null)
				rel.To = tonode.UserFlags;
			var text = link.MidLabel as GoText;
			if (text != null)
				rel.Label = text.Text;
		}

		private void RemoveRelationshipLink(RelationshipLink link)
		{
			if (link == null) return;
			myRelationships.DeleteRelationship(link.UserFlags);
		}

		/// <summary>
		/// Scans every object the document enumerates, so cost grows with document size, and
		/// returns the first node whose UserFlags equals id, or null.
		/// </summary>
		public EntityNode FindEntityNode(int id)
		{
			foreach (GoObject obj in this)
			{
				var node = obj as EntityNode;
				if (node != null && node.UserFlags == id)
					return node;
			}
			return null;
		}

		public RelationshipLink FindRelationshipLink(int id)
		{
			foreach (GoObject obj in this)
			{
				var link = obj as RelationshipLink;
				if (link != null && link.UserFlags == id)
					return link;
			}
			return null;
		}

		// event handlers for tables:
		// need to update the document when the Database is changed.
		// avoid reentrancy problems.

		private void myEntities_Inserted(object sender, TableEventArgs evt)
		{
			// During a replay this row came from the document, whose node already exists, so the
			// event is ignored.
			if (myHandlingDocumentEvents) return;
			var ent = evt.Row as Entity;
			if (ent == null) return;
			var node = FindEntityNode(ent.ID);
			// A node already carrying this id is left alone, so the insert is never duplicated.
			if (node == null)
			{
				bool wasHandling = myHandlingTableEvents;
				myHandlingTableEvents = true;
				// Creation and the follow-up update share one transaction, so a single undo step
				// removes the node.
				StartTransaction();
				node = new EntityNode();
				node.UserFlags = ent.ID;
				Add(node);
				myEntities_Updated(sender, evt);  // to update location
				FinishTransaction("Entity Inserted");
				myHandlingTableEvents = wasHandling;
			}
		}

		private void myEntities_Updated(object sender, TableEventArgs evt)
		{
			if (myHandlingDocumentEvents) return;
			var ent = evt.Row as Entity;
			if (ent == null) return;
			var node = FindEntityNode(ent.ID);
			if (node != null)
			{
				bool wasHandling = myHandlingTableEvents;
				myHandlingTableEvents = true;
				StartTransaction();
				node.Text = ent.Name;
				// While myHandlingTableEvents is true, UpdateData skips the document changes these
				// assignments cause, so they do not flow back into the tables.
				node.Location = new System.Drawing.PointF(ent.X, ent.Y);
				FinishTransaction("Entity Updated");
				myHandlingTableEvents = wasHandling;
			}
		}

		private void myEntities_Deleted(object sender, TableEventArgs evt)
		{
			if (myHandlingDocumentEvents) return;
			var ent = evt.Row as Entity;
			if (ent == null) return;
			var node = FindEntityNode(ent.ID);
			if (node != null)
			{
				bool wasHandling = myHandlingTableEvents;
				myHandlingTableEvents = true;
				StartTransaction();
				node.Remove();
				FinishTransaction("Entity Deleted");
				myHandlingTableEvents = wasHandling;
			}
		}

		private void myRelationships_Inserted(object sender, TableEventArgs evt)
		{
			if (myHandlingDocumentEvents) return;
			var rel = evt.Row as Relationship;
			if (rel == null) return;
			var link = FindRelationshipLink(rel.ID);
			if (link == null)
			{
				bool wasHandling = myHandlingTableEvents;
				myHandlingTableEvents = true;
				StartTransaction();
				link = new RelationshipLink();
				link.UserFlags = rel.ID;
				Add(link);
				myRelationships_Updated(sender, evt);  // to update from/to/label
				FinishTransaction("Relationship Inserted");
				myHandlingTableEvents = wasHandling;
			}
		}

		private void myRelationships_Updated(object sender, TableEventArgs evt)
		{
			if (myHandlingDocumentEvents) return;
			var rel = evt.Row as Relationship;
			if (rel == null) return;
			var link = FindRelationshipLink(rel.ID);
			if (link != null)
			{
				bool wasHandling = myHandlingTableEvents;
				myHandlingTableEvents = true;
				StartTransaction();
				// An end id that matches no node in the document disconnects that end by clearing
				// the port.
				var fromnode = FindEntityNode(rel.From);
				if (fromnode != null) link.FromPort = fromnode.Port;
				else link.FromPort = null;
				var tonode = FindEntityNode(rel.To);
				if (tonode != null) link.ToPort = tonode.Port;
				else link.ToPort = null;
				var text = link.MidLabel as GoText;
				if (text != null) text.Text = rel.Label;
				FinishTransaction("Relationship Updated");
				myHandlingTableEvents = wasHandling;
			}
		}

		private void myRelationships_Deleted(object sender, TableEventArgs evt)
		{
			if (myHandlingDocumentEvents) return;
			var rel = evt.Row as Relationship;
			if (rel == null) return;
			var link = FindRelationshipLink(rel.ID);
			if (link != null)
			{
				bool wasHandling = myHandlingTableEvents;
				myHandlingTableEvents = true;
				StartTransaction();
				// The removal runs in its own transaction so it is one undoable step.
				link.Remove();
				FinishTransaction("Relationship Deleted");
				myHandlingTableEvents = wasHandling;
			}
		}
	} // Document
}
