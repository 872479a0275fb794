/*
 * Shows a long vertical list through a small pool of recycled node objects. Set sizes the widget
 * to the full list height, clones nodeObj enough times to cover the clip area plus spares, and
 * hooks updateNode to the panel's clip movement. On each move, updateNode finds the first visible
 * row and places each pooled node on the row it now stands for, calling onInitializeItem only when
 * a node's row changes. Set and updateNode share the pool, top and clipTop under thisLock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class LightweightGrid : MonoBehaviour
{
	public class ObjectInfo
	{
		public bool Busy;

		public int Number;

		public ObjectInfo(GameObject g, int number)
		{
			this.Obj = g;
			this.Busy = false;
			this.Number = number;
		}

		public GameObject Obj
		{
			get;
			private set;
		}
	}

	[SerializeField]
	private UIScrollView scrollView;

	[SerializeField]
	private UIWidget widget;

	[SerializeField]
	private GameObject nodeObj;

	public int cellHeight;

	private float clipHeight;

	private Vector3 top;

	private List<LightweightGrid.ObjectInfo> list = new List<LightweightGrid.ObjectInfo>();

	/// <summary>
	/// Extra nodes beyond those needed to fill the clip area.
	/// </summary>
	private int brankNodeCount = 3;

	private Vector3 clipTop;

	/// <summary>
	/// Receives a node and its row index. The index can fall outside 0..max-1, because the pool can
	/// outnumber the rows and scrolling past the top gives negative rows.
	/// </summary>
	public Action<GameObject, int> onInitializeItem;

	private UnityEngine.Object thisLock = new UnityEngine.Object();
	#region UNITY_CALLBACKS
	private void OnDestroy()
	{
		this.onInitializeItem = null;
		if (this.scrollView != null && this.scrollView.panel != null)
		{
			this.scrollView.panel.onClipMove = null;
		}
	}
	#endregion
	private int getIndex(float pos)
	{
		// The cast truncates toward zero: with cells of 100, a distance of -150 gives -1, but -50
		// gives 0.
		return (this.cellHeight <= 0) ? 0 : ((int)(pos / (float)this.cellHeight));
	}

	private void destroyNode()
	{
		foreach (LightweightGrid.ObjectInfo current in this.list)
		{
			if (current.Obj != null)
			{
				current.Obj.SetActive(false);
				UnityEngine.Object.Destroy(current.Obj);
			}
		}
		this.list.Clear();
	}

	private bool Validation()
	{
		bool flag = !UnityUtility.AnyNull(new object[]
		{
			this.scrollView,
			this.widget,
			this.nodeObj
		}) && this.scrollView.panel != null;
		return flag;
	}

	public void Set(int max)
	{
		if (this.Validation() && this.cellHeight > 0)
		{
			// Unhooked first so the resets below cannot run updateNode while the pool is rebuilt;
			// it is hooked again only once nodes exist.
			this.scrollView.panel.onClipMove = null;
			lock (this.thisLock)
			{
				this.destroyNode();
				this.widget.height = this.cellHeight * max;
				this.widget.ResetAndUpdateAnchors();
				// The first row's y: 10 rows of 100 give a height of 1000 and (1000-100)*0.5 =
				// 450, so row j sits at 450 - 100j; a height of one row or less gives 0.
				this.top = new Vector3(0f, (float)((this.widget.height <= this.cellHeight) ? 0 : (this.widget.height - this.cellHeight)) * 0.5f, 0f);
				this.scrollView.ResetPosition();
				this.scrollView.UpdatePosition();
				Vector3[] worldCorners = this.scrollView.panel.worldCorners;
				for (int i = 0; i < 4; i++)
				{
					Vector3 position = worldCorners[i];
					position = base.transform.InverseTransformPoint(position);
					worldCorners[i] = position;
				}
				this.clipHeight = worldCorners[2].y - worldCorners[0].y;
				if (this.clipHeight >= (float)this.cellHeight)
				{
					// Ceiling division: a clip 500 high with cells of 100 needs 5 nodes, and the 3
					// spares make 8.
					int num = (Mathf.RoundToInt(this.clipHeight) + this.cellHeight - 1) / this.cellHeight;
					num += this.brankNodeCount;
					this.clipTop = new Vector3(worldCorners[2].x, worldCorners[2].y, worldCorners[2].z);
					this.nodeObj.SetActive(false);
					for (int j = 0; j < num; j++)
					{
						GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.nodeObj.gameObject, base.transform);
						if (gameObject != null)
						{
							gameObject.transform.localPosition = new Vector3(this.top.x, this.top.y - (float)j * (float)this.cellHeight, 0f);
							gameObject.SetActive(true);
							this.list.Add(new LightweightGrid.ObjectInfo(gameObject, j));
							if (this.onInitializeItem != null)
							{
								this.onInitializeItem(gameObject, j);
							}
						}
						this.list[j].Obj.name = j.ToString();
					}
					this.scrollView.panel.onClipMove = new UIPanel.OnClippingMoved(this.updateNode);
				}
			}
		}
	}

	private void updateNode(UIPanel panel)
	{
		this.updateNode(panel, false);
	}

	private void updateNode(UIPanel panel, bool forceReflesh)
	{
		lock (this.thisLock)
		{
			Vector3[] worldCorners = panel.worldCorners;
			for (int i = 0; i < 4; i++)
			{
				Vector3 position = worldCorners[i];
				position = base.transform.InverseTransformPoint(position);
				worldCorners[i] = position;
			}
			int index = this.getIndex(this.clipTop.y - worldCorners[2].y);
			for (int j = 0; j < this.list.Count; j++)
			{
				int num = j + index;
				// Wraps the row into a pool slot, negative rows included: row -1 in a pool of 8
				// gives (8 + -1) % 8 = 7.
				int num2 = (num < 0) ? ((this.list.Count + num % this.list.Count) % this.list.Count) : (num % this.list.Count);
				this.list[num2].Obj.name = num.ToString();
				this.list[num2].Obj.transform.localPosition = new Vector3(this.top.x, this.top.y - (float)num * (float)this.cellHeight, 0f);
				if (this.onInitializeItem != null && (this.list[num2].Number != num || forceReflesh))
				{
					this.onInitializeItem(this.list[num2].Obj, num);
					this.list[num2].Number = num;
				}
			}
		}
	}

	public void ResetScrollViewPosition(int index = 0)
	{
		if (this.Validation())
		{
			this.scrollView.ResetPosition();
			if (index > 0)
			{
				float num = 0f;
				if ((float)this.widget.height >= this.clipHeight)
				{
					// Example: with cells of 100, 10 rows and a clip of 500, index 7 asks for 700,
					// which is capped at 1000 - 500 = 500; a widget shorter than the clip keeps 0.
					num = (float)(index * this.cellHeight);
					float num2 = (float)this.widget.height - this.clipHeight;
					if (num >= num2)
					{
						num = num2;
					}
				}
				this.scrollView.MoveRelative(new Vector3(0f, num, 0f));
			}
			this.scrollView.UpdateScrollbars();
		}
	}

	public void RefleshNode()
	{
		if (this.Validation())
		{
			// Forced, so the callback runs for every node even where its row is unchanged.
			this.updateNode(this.scrollView.panel, true);
		}
	}
}
