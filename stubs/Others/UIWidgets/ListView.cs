// Stand-in for UIWidgets: list views. A ListViewCustom shows its DataSource with one item component per value, made from
// DefaultItem under Container and given its value through IViewData.SetData; it keeps the selection and raises
// OnSelect/OnDeselect. Autocomplete filters its values by the input text into its target list view.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIWidgets
{
    [Serializable]
    public class ListViewBaseEvent : UnityEvent<int, ListViewItem> { }

    public class ListViewItem : UIBehaviour
    {
        public int Index = -1;
        public ListViewBase Owner;

        // The graphics coloured as foreground (selected/default colours).
        public virtual Graphic[] GraphicsForeground => new Graphic[0];
    }

    public abstract class ListViewBase : UIBehaviour
    {
        public ListViewBaseEvent OnSelect = new ListViewBaseEvent();
        public ListViewBaseEvent OnDeselect = new ListViewBaseEvent();
        public bool Multiple;
        public List<int> SelectedIndices = new List<int>();

        public int SelectedIndex => SelectedIndices.Count > 0 ? SelectedIndices[SelectedIndices.Count - 1] : -1;

        protected abstract ListViewItem GetItemComponent(int index);
        protected abstract int ItemsCount { get; }

        public void Select(int index)
        {
            if (index < 0 || index >= ItemsCount || SelectedIndices.Contains(index)) return;
            if (!Multiple)
                foreach (int old in SelectedIndices.ToArray()) Deselect(old);
            SelectedIndices.Add(index);
            OnSelect.Invoke(index, GetItemComponent(index));
        }

        public void Deselect(int index)
        {
            if (!SelectedIndices.Remove(index)) return;
            OnDeselect.Invoke(index, GetItemComponent(index));
        }
    }

    public class ListViewCustom<TComponent, TItem> : ListViewBase where TComponent : ListViewItem
    {
        public TComponent DefaultItem;
        public Transform Container;

        readonly List<TComponent> components = new List<TComponent>();
        ObservableList<TItem> dataSource;
        bool inited;

        public ObservableList<TItem> DataSource
        {
            get
            {
                if (dataSource == null) DataSource = new ObservableList<TItem>();
                return dataSource;
            }
            set
            {
                if (dataSource != null) dataSource.OnChange -= UpdateItems;
                dataSource = value;
                if (dataSource != null) dataSource.OnChange += UpdateItems;
                SelectedIndices.Clear();
                UpdateItems();
            }
        }

        protected override int ItemsCount => dataSource?.Count ?? 0;

        protected override ListViewItem GetItemComponent(int index) => index >= 0 && index < components.Count ? components[index] : null;

        protected override void Start() => Init();

        public virtual void Init()
        {
            if (inited) return;
            inited = true;
            if (DefaultItem != null) DefaultItem.gameObject.SetActive(false);
        }

        // Makes one component per value (reusing the ones already made) and gives each its value.
        public void UpdateItems()
        {
            int count = ItemsCount;
            if (DefaultItem != null)
            {
                Transform parent = Container != null ? Container : transform;
                while (components.Count < count)
                {
                    TComponent c = Instantiate(DefaultItem, parent);
                    c.Owner = this;
                    components.Add(c);
                }
            }
            for (int i = 0; i < components.Count; i++)
            {
                TComponent c = components[i];
                bool used = i < count;
                c.gameObject.SetActive(used);
                if (!used) continue;
                c.Index = i;
                c.Owner = this;
                if (c is IViewData<TItem> view) view.SetData(dataSource[i]);
            }
            SelectedIndices.RemoveAll(i => i >= count);
        }
    }

    // Browses files; the project only holds a reference to one.
    public class FileListView : UIBehaviour { }

    public abstract class AutocompleteCustom<TValue, TItemView, TListView> : UIBehaviour
        where TItemView : ListViewItem
        where TListView : ListViewCustom<TItemView, TValue>
    {
        public enum SearchMode { Startswith, Contains }

        public InputField InputField;
        public TListView TargetListView;
        public ObservableList<TValue> DataSource = new ObservableList<TValue>();
        public SearchMode Search = SearchMode.Startswith;
        public bool CaseSensitive;

        string lastQuery;

        public abstract bool Contains(TValue value);
        public abstract bool Startswith(TValue value);
        protected abstract string GetStringValue(TValue value);

        // Choosing a value in the list puts its text in the input.
        protected override void Start()
        {
            if (TargetListView != null) TargetListView.OnSelect.AddListener(OnValueSelected);
        }

        void OnValueSelected(int index, ListViewItem item)
        {
            if (InputField == null) return;
            InputField.text = GetStringValue(TargetListView.DataSource[index]);
            lastQuery = InputField.text;
        }

        // Filters again whenever the input text changes.
        public void Update()
        {
            if (InputField == null || InputField.text == lastQuery) return;
            lastQuery = InputField.text;
            ApplyFilter();
        }

        void ApplyFilter()
        {
            var found = new ObservableList<TValue>();
            if (!string.IsNullOrEmpty(lastQuery))
                foreach (TValue v in DataSource)
                    if (Search == SearchMode.Startswith ? Startswith(v) : Contains(v)) found.Add(v);
            if (TargetListView != null) TargetListView.DataSource = found;
        }
    }
}
