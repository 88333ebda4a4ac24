/*
 * Provides a small in-memory database: two tables store rows in a Hashtable keyed by int id and
 * raise Inserted, Updated and Deleted events. Each row holds its owning table and raises Updated
 * through it whenever a property setter changes the stored value. New ids come from a per-table
 * counter that starts at 1000 for entities and 2000 for relationships.
 */
using System;

namespace UpdateDemo
{
	public class TableEventArgs : EventArgs
	{
		private Row myRow;

		public TableEventArgs() {}
		public TableEventArgs(Row x)
		{
			Row = x;
		}

		public Row Row
		{
			get
			{
				return myRow;
			}
			set
			{
				myRow = value;
			}
		}
	}

	public delegate void TableEventHandler(object sender, TableEventArgs e);

	public abstract class Table
	{
		/// <summary>
		/// Next id to hand out; only a call with -1 or no id advances it, and an explicitly given
		/// id leaves it unchanged.
		/// </summary>
		protected int myIDcounter;
		/// <summary>
		/// Maps int id to row; the indexer returns null for a missing id, so the Find methods
		/// return null instead of throwing.
		/// </summary>
		protected System.Collections.Hashtable myTable = new System.Collections.Hashtable();

		protected Table() { }

		public event TableEventHandler Inserted;

		public void OnInserted(TableEventArgs e)
		{
			if (Inserted != null)
				Inserted(this, e);
		}

		public event TableEventHandler Updated;

		/// <summary>
		/// Public so rows can raise Updated through their table; with no subscribers nothing
		/// happens.
		/// </summary>
		public void OnUpdated(TableEventArgs e)
		{
			if (Updated != null)
				Updated(this, e);
		}

		public event TableEventHandler Deleted;

		public void OnDeleted(TableEventArgs e)
		{
			if (Deleted != null)
				Deleted(this, e);
		}

		/// <summary>
		/// Yields id/row pairs in hashtable order, which is unspecified.
		/// </summary>
		public System.Collections.IDictionaryEnumerator GetEnumerator()
		{
			return myTable.GetEnumerator();
		}
	}

	public class EntityTable : Table
	{
		public EntityTable()
		{
			myIDcounter = 1000;
		}

		public Entity FindEntity(int id)
		{
			return (Entity)myTable[id];
		}

		public Entity NewEntity()
		{
			return NewEntity(myIDcounter++);
		}

		/// <summary>
		/// An id of -1 takes the next counter value, 1000 then 1001 and so on. An id already
		/// present returns that row and raises nothing. Setting Name here already raises Updated,
		/// before the row is stored and before Inserted is raised, because the row knows its table.
		/// </summary>
		public Entity NewEntity(int id)
		{
			if (id == -1) id = myIDcounter++;
			Entity e = FindEntity(id);
			if (e != null) return e;
			e = new Entity(this, id);
			e.Name = id.ToString();
			myTable[id] = e;
			OnInserted(new TableEventArgs(e));
			return e;
		}

		/// <summary>
		/// An unknown id does nothing; otherwise the row is removed first, so Deleted handlers no
		/// longer find it in the table.
		/// </summary>
		public void DeleteEntity(int id)
		{
			var ent = FindEntity(id);
			if (ent != null)
			{
				myTable.Remove(id);
				OnDeleted(new TableEventArgs(ent));
			}
		}
	}

	public class RelationshipTable : Table
	{
		public RelationshipTable()
		{
			myIDcounter = 2000;
		}

		public Relationship FindRelationship(int id)
		{
			return (Relationship)myTable[id];
		}

		public Relationship NewRelationship()
		{
			return NewRelationship(myIDcounter++);
		}

		public Relationship NewRelationship(int id)
		{
			if (id == -1) id = myIDcounter++;
			Relationship r = this.FindRelationship(id);
			if (r != null) return r;
			r = new Relationship(this, id);
			r.Label = id.ToString();
			myTable[id] = r;
			OnInserted(new TableEventArgs(r));
			return r;
		}

		public void DeleteRelationship(int id)
		{
			var rel = this.FindRelationship(id);
			if (rel != null)
			{
				myTable.Remove(id);
				OnDeleted(new TableEventArgs(rel));
			}
		}
	}

	public abstract class Row
	{
		protected Table myTable;
		protected int myID = -1;

		protected Row(Table table, int id)
		{
			myTable = table;
			myID = id;
		}

		public int ID { get { return myID; } }
	}

	public class Entity : Row
	{
		private string myName = "";
		private float myX = 100;
		private float myY = 100;

		internal Entity(Table table, int id) : base(table, id) { }

		public string Name
		{
			get
			{
				return myName;
			}
			set
			{
				// Updated is raised only when the value actually changes, so assigning the current
				// value is silent; every setter of Entity and Relationship follows this rule.
				if (myName != value)
				{
					myName = value;
					// A row with no table changes without raising any event.
					if (myTable != null)
						myTable.OnUpdated(new TableEventArgs(this));
				}
			}
		}
		
		public float X
		{
			get
			{
				return myX;
			}
			set
			{
				if (myX != value)
				{
					myX = value;
					if (myTable != null)
						myTable.OnUpdated(new TableEventArgs(this));
				}
			}
		}

		public float Y
		{
			get
			{
				return myY;
			}
			set
			{
				if (myY != value)
				{
					myY = value;
					if (myTable != null)
						myTable.OnUpdated(new TableEventArgs(this));
				}
			}
		}
	}

	public class Relationship : Row
	{
		private string myLabel = "";
		/// <summary>
		/// -1 marks an end with no node until a node id is assigned.
		/// </summary>
		private int myFrom = -1;
		private int myTo = -1;

		internal Relationship(Table table, int id) : base(table, id) { }

		public string Label
		{
			get
			{
				return myLabel;
			}
			set
			{
				if (myLabel != value)
				{
					myLabel = value;
					if (myTable != null)
						myTable.OnUpdated(new TableEventArgs(this));
				}
			}
		}

		public int From
		{
			get
			{
				return myFrom;
			}
			set
			{
				if (myFrom != value)
				{
					myFrom = value;
					if (myTable != null)
						myTable.OnUpdated(new TableEventArgs(this));
				}
			}
		}
		public int To
		{
			get
			{
				return myTo;
			}
			set
			{
				if (myTo != value)
				{
					myTo = value;
					if (myTable != null)
						myTable.OnUpdated(new TableEventArgs(this));
				}
			}
		}
	}
}
