using UnityEngine;
using UnityEngine.UI;

namespace Mafia.Library.View
{
    /// <summary>
    /// A scrollable typed list: items are cloned from the template of their view type and reused
    /// while their type stays; one item can be set up again alone.
    /// </summary>
    public class OptimizedTypedListView : TypedListView
    {
        private ScrollRect _scrollRect;

        public IListAdapter Adapter { get; private set; }

        /// <summary>
        /// The ScrollRect on this object.
        /// </summary>
        public ScrollRect ScrollRect
        {
            get
            {
                if (_scrollRect == null) _scrollRect = GetComponent<ScrollRect>();
                return _scrollRect;
            }
        }

        public void SetAdapter(IListAdapter adapter)
        {
            Adapter = adapter;
            base.SetAdapter(adapter);
        }

        public void OnItemsChanged()
        {
            UpdateItems();
        }

        public void OnItemChanged(int position)
        {
            UpdateItem(position);
        }

        public new interface IListAdapter : TypedListView.IListAdapter
        {
        }
    }
}
