using System;
using System.Drawing;
using Northwoods.Go;

namespace UpdateDemo
{
	[Serializable()]
	public class EntityNode : GoBasicNode
	{
		private static int myCounter = 0;

		public EntityNode()
		{
			Shape!.BrushColor = Color.LightBlue;
			LabelSpot = 1;
			Text = "";
			Label.Editable = true;
			// -1 means there is no record yet; AddEntityNode assigns one.
			UserFlags = -1;  // no associated database ID
		}

		// don't copy UserFlags, which must be unique
		public override GoObject? CopyObject(GoCopyDictionary env)
		{
			var newnode = (EntityNode)base.CopyObject(env)!;
			// A copy must get its own record, so the ID is cleared and a new one is assigned when
			// the copy is inserted.
			newnode.UserFlags = -1;
			return newnode;
		}

		// set Text when inserted into document
		protected override void OnLayerChanged(GoLayer? oldlayer, GoLayer? newlayer, GoObject? mainObj)
		{
			base.OnLayerChanged(oldlayer, newlayer, mainObj);
			// Only the first move into a document sets the text, for example e1, then e2; moving
			// between layers leaves it as it is.
			if (oldlayer == null && newlayer != null && newlayer.IsInDocument)
			{
				Text = "e" + ++myCounter;
			}
		}
	}

	[Serializable()]
	public class RelationshipLink : GoLabeledLink
	{
		private static int myCounter = 0;

		public RelationshipLink() : base()
		{
			ToArrow = true;
			PenColor = Color.DarkBlue;
			PenWidth = 2;
			Style = GoStrokeStyle.RoundedLine;
			
			GoText text = new GoText();
			text.Selectable = false;
			text.Editable = true;
			MidLabel = text;
			UserFlags = -1;
		}

		// don't copy UserFlags, which must be unique
		public override GoObject? CopyObject(GoCopyDictionary env)
		{
			var newlink = (RelationshipLink)base.CopyObject(env)!;
			newlink.UserFlags = -1;
			return newlink;
		}

		// set label on link when inserted into document
		protected override void OnLayerChanged(GoLayer? oldlayer, GoLayer? newlayer, GoObject? mainObj)
		{
			base.OnLayerChanged(oldlayer, newlayer, mainObj);
			if (oldlayer == null && newlayer != null && newlayer.IsInDocument &&
				MidLabel is GoText)
			{
				var text = (MidLabel as GoText)!;
				// Each link added to a document gets the next label in sequence, for example r1,
				// then r2, shared across all documents.
				text.Text = "r" + ++myCounter;  // initial label for relationship link
			}
		}
	}
}
