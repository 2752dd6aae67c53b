// Stand-in for the EnhancedScroller asset (EnhancedUI.EnhancedScroller): a vertical list that only holds the cells in view.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	public class EnhancedScrollerCellView : MonoBehaviour
	{
		public string cellIdentifier;
		[NonSerialized] public int dataIndex;
		[NonSerialized] public int cellIndex;

		public virtual void RefreshCellView() { }
	}

	public class EnhancedScroller : MonoBehaviour
	{
		private IEnhancedScrollerDelegate FDelegate;
		private bool FReload_Data;
		private float FScroll_Position;
		private readonly List<float> FOffsets = new List<float>();	// start of each cell, then the total size
		private readonly List<EnhancedScrollerCellView> FActive = new List<EnhancedScrollerCellView>();
		private readonly List<EnhancedScrollerCellView> FRecycled = new List<EnhancedScrollerCellView>();
		// Identifier of a prefab whose own cellIdentifier is empty (set only by the copies' Awake): taken from its first copy.
		private readonly Dictionary<EnhancedScrollerCellView, string> FPrefab_Ids = new Dictionary<EnhancedScrollerCellView, string>();
		private RectTransform FContainer;

		// As the asset: setting the delegate reloads the data on the next Update.
		public IEnhancedScrollerDelegate Delegate
		{
			get { return FDelegate; }
			set { FDelegate = value; FReload_Data = true; }
		}

		public float ScrollPosition
		{
			get { return FScroll_Position; }
			set
			{
				FScroll_Position = Mathf.Clamp(value, 0f, ScrollSize);
				Refresh_Active();
			}
		}

		private float Viewport_Height
		{
			get
			{
				RectTransform rt = GetComponent<RectTransform>();
				return rt == null ? 0f : rt.rect.height;
			}
		}

		private float ScrollSize
		{
			get { return FOffsets.Count == 0 ? 0f : Mathf.Max(0f, FOffsets[FOffsets.Count - 1] - Viewport_Height); }
		}

		private RectTransform Container
		{
			get
			{
				if (FContainer == null)
				{
					GameObject go = new GameObject("Container");
					FContainer = go.AddComponent<RectTransform>();
					FContainer.SetParent(transform, false);
					FContainer.anchorMin = new Vector2(0f, 1f);
					FContainer.anchorMax = new Vector2(1f, 1f);
				}
				return FContainer;
			}
		}

		public void ReloadData(float scrollPositionFactor = 0)
		{
			FReload_Data = false;

			foreach (EnhancedScrollerCellView cell in FActive) Recycle(cell);
			FActive.Clear();

			FOffsets.Clear();
			int count = FDelegate == null ? 0 : FDelegate.GetNumberOfCells(this);
			float offset = 0f;
			for (int i = 0; i < count; i++)
			{
				FOffsets.Add(offset);
				offset += FDelegate.GetCellViewSize(this, i);
			}
			FOffsets.Add(offset);

			FScroll_Position = Mathf.Clamp(scrollPositionFactor * ScrollSize, 0f, ScrollSize);
			Refresh_Active();
		}

		public void RefreshActiveCellViews()
		{
			foreach (EnhancedScrollerCellView cell in FActive.ToArray()) cell.RefreshCellView();
		}

		// A recycled cell of the prefab's cellIdentifier, else a new copy of the prefab under the Container.
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			string id = cellPrefab.cellIdentifier;
			if (string.IsNullOrEmpty(id)) FPrefab_Ids.TryGetValue(cellPrefab, out id);
			for (int i = 0; i < FRecycled.Count; i++)
			{
				if (FRecycled[i].cellIdentifier == id)
				{
					EnhancedScrollerCellView recycled = FRecycled[i];
					FRecycled.RemoveAt(i);
					return recycled;
				}
			}

			// As the asset: instantiated at the root (so Awake runs now), then moved under the container.
			GameObject go = Instantiate(cellPrefab.gameObject);
			EnhancedScrollerCellView cellView = go.GetComponent<EnhancedScrollerCellView>();
			cellView.transform.SetParent(Container, false);
			if (string.IsNullOrEmpty(cellPrefab.cellIdentifier) && !FPrefab_Ids.ContainsKey(cellPrefab))
				FPrefab_Ids[cellPrefab] = cellView.cellIdentifier;
			return cellView;
		}

		void Update()
		{
			if (FReload_Data) ReloadData();
		}

		private void Recycle(EnhancedScrollerCellView cell)
		{
			cell.gameObject.SetActive(false);
			FRecycled.Add(cell);
		}

		// Index of the cell that holds the position (clamped to the list).
		private int Cell_Index_At(float position)
		{
			int count = FOffsets.Count - 1;
			int index = 0;
			while (index + 1 < count && FOffsets[index + 1] <= position) index++;
			return index;
		}

		// Recycles the cells gone out of view, asks the delegate for the ones come into view, lays them out.
		private void Refresh_Active()
		{
			int count = FOffsets.Count - 1;
			int first = 0, last = -1;
			if (count > 0)
			{
				first = Cell_Index_At(FScroll_Position);
				last = Cell_Index_At(FScroll_Position + Viewport_Height);
			}

			for (int i = FActive.Count - 1; i >= 0; i--)
			{
				if (FActive[i].cellIndex < first || FActive[i].cellIndex > last)
				{
					Recycle(FActive[i]);
					FActive.RemoveAt(i);
				}
			}

			for (int i = first; i <= last; i++)
			{
				if (FActive.Exists(c => c.cellIndex == i)) continue;
				EnhancedScrollerCellView cellView = FDelegate.GetCellView(this, i, i);
				if (cellView == null) continue;
				cellView.dataIndex = i;
				cellView.cellIndex = i;
				cellView.transform.SetParent(Container, false);
				FActive.Add(cellView);
			}
			FActive.Sort((a, b) => a.cellIndex.CompareTo(b.cellIndex));

			RectTransform container = Container;
			float total = count > 0 ? FOffsets[count] : 0f;
			container.offsetMin = new Vector2(0f, FScroll_Position - total);
			container.offsetMax = new Vector2(0f, FScroll_Position);

			foreach (EnhancedScrollerCellView cellView in FActive)
			{
				RectTransform rt = cellView.GetComponent<RectTransform>();
				if (rt != null)
				{
					rt.anchorMin = new Vector2(0f, 1f);
					rt.anchorMax = new Vector2(1f, 1f);
					rt.offsetMin = new Vector2(0f, -FOffsets[cellView.cellIndex + 1]);
					rt.offsetMax = new Vector2(0f, -FOffsets[cellView.cellIndex]);
				}
				cellView.transform.SetAsLastSibling();
				cellView.gameObject.SetActive(true);
			}
		}
	}
}
