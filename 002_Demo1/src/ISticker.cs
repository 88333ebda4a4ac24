using Northwoods.Go;

namespace Demo1 {
    /// <summary>
    /// An <see cref="ISticker"/> is an <see cref="IGoNode"/> that can be attached to
    /// <see cref="IGoPort"/>s other than its own Port.
    /// </summary>
    public interface ISticker : IGoNode, IGoGraphPart {
        /// <summary>
        /// Add a specified <see cref="ISticker"/> node to the given <see cref="IGoPort"/>'s
        /// Stickers collection, and set its <see cref="StuckTo"/> property.
        /// </summary>
        /// <param name="p">An <see cref="IGoPort"/> that can be attached to an <see cref="ISticker"/> node.</param>
        /// <param name="s">An <see cref="ISticker"/> node to be added to the given <see cref="IGoPort"/>.</param>
        void AddSticker(IGoPort p, ISticker s);
        /// <summary>
        /// Remove the specified <see cref="ISticker"/> node from the given <see cref="IGoPort"/>'s
        /// Stickers collection, and set its <see cref="StuckTo"/> property to null.
        /// </summary>
        /// <param name="p">An <see cref="IGoPort"/> that can be attached to an <see cref="ISticker"/> node.</param>
        /// <param name="s">An <see cref="ISticker"/> node to be removed from the given <see cref="IGoPort"/>.</param>
        void RemoveSticker(IGoPort p, ISticker s);
        /// <summary>
        /// Answer a collection of <see cref="ISticker"/>s that are currently attached to the
        /// given <see cref="IGoPort"/>
        /// </summary>
        /// <param name="p">An <see cref="IGoPort"/> that can be attached to an <see cref="ISticker"/> node</param>
        /// <returns>A GoCollection of all the <see cref="ISticker"/>s that are currently attached to the
        /// give <see cref="IGoPort"/></returns>
        GoCollectionEnumerator GetStickers(IGoPort p);
        /// <summary>
        /// Get and set the <see cref="ISticker"/> that this <see cref="ISticker"/> is stuck to
        /// </summary>
        ISticker StuckTo { get; set; }
  }
}
