/*
 * Demo table view: the controller fills twenty items named 0 to 19 at Start and refreshes, and
 * each cell shows its item's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JS.Demo
{
    public class MyTableViewCell : TableViewCell<MyItemData>
    {
        [SerializeField]
        private Text _txtName;

        public override void UpdateContent(MyItemData itemData)
        {
            _txtName.text = itemData.name;
        }
    }

    [RequireComponent(typeof(ScrollRect))]
    public class MyTableViewController : TableViewController<MyItemData>
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();

            // Data is loaded after base.Start and before UpdateContents, so the refresh sees the
            // full list.
            LoadData();

            UpdateContents();
        }

        private void LoadData()
        {
            tableData = new List<MyItemData>();
            for(int i=0;i<20;i++)
            {
                tableData.Add(new MyItemData { name = i+"" });
            }
        }

        protected override float CellHeightAtIndex(int index)
        {
            // Every row is 200 units high, whatever its index.
            return 200;
        }
    }
}
