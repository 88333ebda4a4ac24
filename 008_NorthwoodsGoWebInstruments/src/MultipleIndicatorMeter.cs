/*
 * Gives a meter an ordered list of indicators that sits alongside its group children, with the
 * single Indicator property mapped to the first entry. Inserting, removing and replacing each
 * change both the list and the children, and record a change carrying the list index so that
 * ChangeValue can replay the list edit on undo or redo. The Remove override keeps the list in step
 * when an indicator child is removed directly, and CopyChildren rebuilds the list for a copy and
 * links each copied indicator to the copy's scale.
 */
using Northwoods.GoWeb;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Northwoods.GoWeb.Instruments
{
  [Serializable]
  public class MultipleIndicatorMeter : Meter
  {
    private List<Indicator> myIndicators = new List<Indicator>();

    public MultipleIndicatorMeter()
      : base()
    {
    }

    public override Indicator Indicator
    {
      get
      {
        // Returns null rather than throwing when the list is empty.
        return GetIndicator(0);
      }
      set
      {
        // Replaces the first entry, or appends when there is none; setting null on an empty list
        // does nothing because InsertIndicator ignores null.
        if (IndicatorCount > 0)
          SetIndicator(0, value);
        else
          AddIndicator(value);
      }
    }

    public virtual IEnumerable<Indicator> Indicators
    {
      get
      {
        return myIndicators;
      }
    }

    public void AddIndicator(Indicator ind)
    {
      InsertIndicator(IndicatorCount, ind);
    }

    public virtual void InsertIndicator(int index, Indicator ind)
    {
      if (ind == null) return;
      // An index equal to Count appends, so the valid range is 0 to Count inclusive.
      if (index < 0 || index > myIndicators.Count) return;

      // Duplicates are ignored, so each indicator appears in the list at most once.
      if (myIndicators.Contains(ind)) return;

      if (index == myIndicators.Count)
        myIndicators.Add(ind);
      else
      myIndicators.Insert(index, ind);

      Add(ind);
      // NewInt keeps the index so that undo can remove the entry at the same slot.
      Changed(InsertedIndicator, 0, null, NullRect, index, ind, NullRect);
    }

    public virtual void RemoveIndicator(Indicator ind)
    {
      if (ind == null) return;
      int index = myIndicators.IndexOf(ind);
      if (index >= 0)
      {
        // The entry is taken out of the list before Remove is called, so when the Remove override
        // calls back into RemoveIndicator it finds index -1 and stops.
        myIndicators.RemoveAt(index);
        Remove(ind);
        Changed(RemovedIndicator, index, ind, NullRect, 0, null, NullRect);
      }
    }

    public virtual Indicator GetIndicator(int index)
    {
      if (index < 0 || index >= myIndicators.Count) return null;
      return myIndicators[index];
    }

    public virtual void SetIndicator(int index, Indicator ind)
    {
      if (index < 0 || index >= myIndicators.Count) return;
      Indicator old = myIndicators[index];
      if (old == ind) return;
      // Calls the base Remove so this class's override does not also delete the list entry through
      // RemoveIndicator.
      base.Remove(old);
      if (ind == null)
      {
        myIndicators.RemoveAt(index);
        // Replacing with null is recorded as a removal, so undo reinserts the old indicator at the
        // same index.
        Changed(RemovedIndicator, index, old, NullRect, 0, null, NullRect);
        return;
      }
      else
      {
        myIndicators[index] = ind;
        Add(ind);
      }
      Changed(ReplacedIndicator, index, old, NullRect, index, ind, NullRect);
    }

    public virtual int IndicatorCount { get { return myIndicators.Count; } }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env)
    {
      base.CopyChildren(newgroup, env);
      MultipleIndicatorMeter m = (MultipleIndicatorMeter)newgroup;
      // Gives the copy a list of its own, filled only with the counterparts found in env, and
      // skips indicators that have no copy.
      m.myIndicators = new List<Indicator>();
      for (int i = 0; i < IndicatorCount; i++)
      {
        Indicator old = myIndicators[i];
        if (old != null)
        {
          Indicator ind = (Indicator)env[old];
          if (ind != null)
          {
            ind.Scale = m.Scale;
            m.myIndicators.Add(ind);
          }
        }
      }
    }

    public override Boolean Remove(GoObject obj)
    {
      Boolean result = base.Remove(obj);
      Indicator ind = obj as Indicator;
      // RemoveIndicator ignores indicators that are not in the list.
      if (ind != null) RemoveIndicator(ind);
      return result;
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo)
    {
      switch (e.SubHint)
      {
        case InsertedIndicator:
          // Undo and redo of an insert both use the index stored in NewInt.
          if (undo) myIndicators.RemoveAt(e.NewInt);
          else myIndicators.Insert(e.NewInt, (Indicator)e.NewValue);
          break;
        case RemovedIndicator:
          if (undo) myIndicators.Insert(e.OldInt, (Indicator)e.OldValue);
          else myIndicators.RemoveAt(e.OldInt);
          break;
        case ReplacedIndicator:
          // A replacement stores the same index as both OldInt and NewInt.
          if (undo) myIndicators[e.OldInt] = (Indicator)e.OldValue;
          else myIndicators[e.NewInt] = (Indicator)e.NewValue;
          break;
        default:
          base.ChangeValue(e, undo);
          return;
      }
    }

    // The constants used for ChangedEvents
    public const Int32 InsertedIndicator = 14101;
    public const Int32 RemovedIndicator = 14102;
    public const Int32 ReplacedIndicator = 14103;
  } // end of MultipleIndicatorMeter class
} // end of Northwoods.GoWeb.Instruments namespace
