/*
 * Adapter for a ListView on the same object that shows a given number of identical point markers.
 * SetCount stores the number and tells the list to rebuild, SetupView leaves each item as its
 * prefab is, and Awake must have run before SetCount.
 */
using UnityEngine;

using Mafia.Library.View;

namespace Mafia.App.Tasks.View
{
    public class TaskPoints : MonoBehaviour, ListView.IListAdapter
    {
        private ListView _listView;
        private int _count;


		private void Awake()
		{
			_listView = GetComponent<ListView>();
            _listView.SetAdapter(this);
		}


        public void SetCount(int count)
        {
            _count = count;
            _listView.OnItemsChanged();
        }


        public int GetItemsCount()
        {
            return _count;
        }

        public void SetupView(int i, GameObject itemObject)
        {
        }
    }
}
