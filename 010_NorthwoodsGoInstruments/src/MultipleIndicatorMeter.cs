using System;
using System.Collections;
using Northwoods.Go;

namespace Northwoods.Go.Instruments {
  /// <summary>
  /// This class extends <see cref="Meter"/> to be able to have more than one
  /// <see cref="Indicator"/> object.
  /// </summary>
  /// <remarks>
  /// The <see cref="Meter.Indicator"/> property still gets or sets
  /// the first indicator object.
  /// </remarks>
  [Serializable]
  public class MultipleIndicatorMeter : Meter {
    /// <summary>A change in the meter's Indicators List.</summary>
    public const int InsertedIndicator = 14101;
    /// <summary>A change in the meter's Indicators List.</summary>
    public const int RemovedIndicator = 14102;
    /// <summary>A change in the meter's Indicators List.</summary>
    public const int ReplacedIndicator = 14103;

    /// <summary>Create a new instance of this meter.</summary>
    public MultipleIndicatorMeter() {}

    /// <summary>
    /// Holds the indicators in order; index 0 is what the Indicator property returns. Meter's own
    /// myIndicator field is not used for these.
    /// </summary>
    private ArrayList myIndicators = new ArrayList();

    /// <summary>
    /// This property returns the first <see cref="Indicator"/>;
    /// upon being set it will replace or add indicators.
    /// </summary>
    public override Indicator Indicator {
      get { return this.GetIndicator(0); }
      set {
        // Setting null when there are no indicators does nothing, since InsertIndicator ignores
        // null.
        if (this.IndicatorCount > 0) this.SetIndicator(0, value);
        else this.AddIndicator(value);
      }
    }

    /// <summary>This read-only property returns the list of indicators.</summary>
    /// <remarks>
    /// <para>
    /// You should not add to or remove from this list directly.
    /// Use <see cref="AddIndicator(Indicator)"/> or
    /// <see cref="InsertIndicator"/> or <see cref="RemoveIndicator"/>
    /// to add or remove indicators.
    /// </para>
    /// <para>
    /// You must also not change the contents of the List returned by
    /// this property.
    /// </para>
    /// </remarks>
    public virtual ArrayList Indicators {
      get { return this.myIndicators; }
    }

    /// <summary>This method adds an Indicator at the end of the list of indicators.</summary>
    /// <seealso cref="InsertIndicator"/>
    public void AddIndicator(Indicator ind) {
      this.InsertIndicator(this.IndicatorCount, ind);
    }

    /// <summary>This method adds an <see cref="Indicator"/> at the specified location, which should be between 0 and the number of indicators.</summary>
    public virtual void InsertIndicator(int index, Indicator ind) {
      // Null, an out-of-range index and an indicator already in the list are all ignored without
      // raising an event.
      if (ind == null) return;
      if (index < 0 || index > this.myIndicators.Count) return;
      if (this.myIndicators.Contains(ind)) return;
      if (index == this.myIndicators.Count) this.myIndicators.Add(ind);
      else this.myIndicators.Insert(index, ind);
      this.Add(ind);
      // The index goes in NewInt so ChangeValue can insert or remove at the same position.
      this.Changed(InsertedIndicator, 0, null, NullRect, index, ind, NullRect);
    }

    /// <summary>This method removes an Indicator from the instrument.</summary>
    public virtual void RemoveIndicator(Indicator ind) {
      if (ind == null) return;
      int idx = this.myIndicators.IndexOf(ind);
      if (idx >= 0) {
        // The entry leaves the list before Remove runs; the Remove override then calls back here,
        // finds no entry and does nothing more.
        this.myIndicators.RemoveAt(idx);
        this.Remove(ind);
        // The old index is kept so undo can reinsert at the same position.
        this.Changed(RemovedIndicator, idx, ind, NullRect, 0, null, NullRect);
      }
    }

    /// <summary>This returns an <see cref="Indicator"/> at the specified index, or null if the index is out of range.</summary>
    public virtual Indicator GetIndicator(int index) {
      if (index < 0 || index >= this.myIndicators.Count) return null;
      return (Indicator)myIndicators[index];
    }

    /// <summary>This method replaces an Indicator at the specified index with another.  If the index isn't within range, nothing changes.</summary>
    public virtual void SetIndicator(int index, Indicator ind) {
      if (index < 0 || index >= this.myIndicators.Count) return;
      Indicator old = (Indicator)this.myIndicators[index];
      if (old == ind) return;
      // base.Remove, so the overridden Remove does not take the old entry out of the list first.
      base.Remove(old);
      if (ind == null) {
        this.myIndicators.RemoveAt(index);
        this.Changed(RemovedIndicator, index, old, NullRect, 0, null, NullRect);
        return;
      } else {
        this.myIndicators[index] = ind;
        Add(ind);
      }
      this.Changed(ReplacedIndicator, index, old, NullRect, index, ind, NullRect);
    }

    /// <summary>
    /// This method returns the number of <see cref="Indicator"/> objects in this instrument.
    /// </summary>
    public virtual int IndicatorCount {
      get { return this.myIndicators.Count; }
    }

    /// <summary>An override for copying to maintain Indicator consistency.</summary>
    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      base.CopyChildren(newgroup, env);
      MultipleIndicatorMeter copy = (MultipleIndicatorMeter)newgroup;
      // base.CopyChildren copied the field, which is the original's list; a new list is needed so
      // the two meters do not share one.
      copy.myIndicators = new ArrayList();  // clear default Indicator
      int len = IndicatorCount;
      for (int i = 0; i < len; i++) {
        Indicator cur = (Indicator)myIndicators[i];
        if (cur != null) {
          Indicator newcur = (Indicator)env[cur];
          // An indicator with no entry in env is left out, so the copy's list holds only copied
          // children.
          if (newcur != null) {
            // Each copied indicator is pointed at the copy's scale, not the original's.
            newcur.Scale = copy.Scale;
            copy.myIndicators.Add(newcur);
          }
        }
      }
    }
    /// <summary>An internal method that makes sure that removed objects are no longer registered as part of these calculations.</summary>
    public override void Remove(GoObject obj) {
      base.Remove(obj);
      // Keeps the list in step when an indicator is removed as a child in any way.
      Indicator ind = obj as Indicator;
      if (ind != null) {
        this.RemoveIndicator(ind);
      }
    }
    /// <summary>An internal method.</summary>
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      switch (e.SubHint) {
      case InsertedIndicator:
        // Only the list is changed here; the child itself is added or removed by the group's own
        // undo records.
        if (undo) this.myIndicators.RemoveAt(e.NewInt);
        else this.myIndicators.Insert(e.NewInt, e.NewValue);
        break;
      case RemovedIndicator:
        if (undo) this.myIndicators.Insert(e.OldInt, e.OldValue);
        else this.myIndicators.RemoveAt(e.OldInt);
        break;
      case ReplacedIndicator:
        // Index and value come from the same side of the event for undo and for redo.
        if (undo) this.myIndicators[e.OldInt] = e.OldValue;
        else this.myIndicators[e.NewInt] = e.NewValue;
        break;
      default:
        base.ChangeValue(e, undo);
        break;
      }
    }
  }
}
