/*
 * Lets a UI item be dragged either as itself or as a spawned image copy, and hands drags it does
 * not claim to a ScrollRect above it. OnBeginDrag decides from the first pointer movement whether
 * the item drag takes over. The isDragSelf flag it sets then steers OnDrag and OnEndDrag until the
 * end call clears it. Positions follow the pointer through SetDraggedPosition. When a
 * DragItemCombiner is in use, it supplies the drag canvas, the trash area and the drop area, and
 * it collects the copies left behind.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class DragItemHandler : MonoBehaviour, IBeginDragHandler, IDragHandler ,IEndDragHandler {
	/// <summary>
	/// 父层有ScrollRect的捲動功能
	/// </summary>
	public bool isParentHasScrollRect;

	public ScrollRect scrollrect;

	/// <summary>
	/// 是否要拖出去 
	/// false ： 生成一個佔位被拖走
	/// true ： 母體本身是要被拖走的 
	/// </summary>
	public bool dragSelf;

	/// <summary>
	/// 是否要啟用拖拉的UI管理器
	/// </summary>
	public bool useCombiner;

	/// <summary>
	/// 如果啟用拖拉UI管理器
	/// 關聯拖拉管理器
	/// </summary>
	public DragItemCombiner combiner;
	
	/// <summary>
	/// 用來保存實例化產生的被拖拉物件
	/// </summary>
	GameObject draggingObject;

	/// <summary>
	///  被拖拉物件的平面
	/// </summary>
	RectTransform draggingPlane;

	Transform parentTransform;

	/// <summary>
	/// Set in OnBeginDrag when this drag belongs to the item rather than the scroll view; cleared
	/// at the end of OnEndDrag, so each gesture decides anew.
	/// </summary>
	bool isDragSelf;

	/// <summary>
	/// Largest angle in degrees between the first drag movement and straight up that still starts
	/// an item drag; copies made in OnEndDrag use 360, so any direction qualifies because
	/// Vector2.Angle never exceeds 180.
	/// </summary>
	public float angle = 60;

	/// <summary>
	/// Scale applied to the item while it is dragged directly; copies take the combiner's value,
	/// and OnEndDrag puts the scale back to one.
	/// </summary>
	Vector3 dragScaleVector = Vector3.one;

	public void OnBeginDrag(PointerEventData eventData) {
		if (Input.touchCount >1) {
			return;
		}

		if (isParentHasScrollRect && scrollrect == null) {
			scrollrect = DragItemHandler.FindInParents<ScrollRect>(this.gameObject);
		}
		// For example, a first movement of (0, 10) is 0 degrees from up and starts an item drag,
		// while (10, 1) is about 84 degrees, so with the default 60 the event goes to the
		// ScrollRect instead.
		if (!isDragSelf && Vector2.Angle (eventData.delta, Vector2.up) < angle) {
			isDragSelf = true;
		} else if (isParentHasScrollRect && scrollrect != null) {
			scrollrect.OnBeginDrag (eventData);
		}

		if (!isDragSelf) {
			return;
		}

		if (useCombiner) {
			if (combiner == null) {
				combiner = FindInParents<DragItemCombiner> (this.gameObject);
			}
			parentTransform = combiner.dragItemCanvas;
		
		} else {
			var rootCanvas = FindInParents<Canvas>(this.gameObject);
			parentTransform = rootCanvas.transform  as RectTransform ;

			if (rootCanvas == null) {
				return;
			}
		}
		// 代替是否要佔位拖走的做法
		if (dragSelf) {
			draggingObject = this.gameObject;
			draggingObject.transform.localScale = dragScaleVector;
		} else{
			// The copy is moved to the last sibling so it draws above the others, and
			// raycastTarget is off so it does not catch pointer events while under the finger.
			draggingObject = new GameObject("DraggingObject");
			draggingObject.transform.SetParent(parentTransform, false);
			draggingObject.transform.SetAsLastSibling();


			Image image = draggingObject.AddComponent<Image> ();
			image.raycastTarget = false;
			image.sprite = this.GetComponent<Image> ().sprite;
			image.SetNativeSize ();
		}

		draggingPlane = parentTransform as RectTransform;
		SetDraggedPosition(eventData);
	}

	public void OnDrag(PointerEventData eventData) {
		// fix multi touch  
		if (Input.touchCount >1) {
			return;
		}

		if (!isDragSelf) {
			if (isParentHasScrollRect && scrollrect != null) {
				scrollrect.OnDrag (eventData);
			}
			return;
		}

		if (draggingObject  != null) {
			SetDraggedPosition(eventData);
		}
	}

	public void OnEndDrag (PointerEventData eventData) {
		// fix multi touch 
		if (Input.touchCount >1) {
			return;
		}

		if (!isDragSelf) {
			if (isParentHasScrollRect && scrollrect != null) {
				scrollrect.OnEndDrag (eventData);
			} 
			return;
		}


		// 佔位拖出的最後處理動作
		if (!dragSelf && draggingObject != null) {
			// The copy left behind becomes its own draggable item that is always dragged directly
			// and never hands off to a scroll view.
			var dragItem  = draggingObject.AddComponent<DragItemHandler> () ;
			dragItem.isParentHasScrollRect = false;
			dragItem.angle = 360;
			dragItem.dragSelf = true;
			draggingObject.GetComponent <Image>().raycastTarget= true;

			// Combiner  相關啟用處理
			if (combiner != null) {
				dragItem.useCombiner = true;

				combiner.useZoomHandler = true;
				draggingObject.AddComponent <ZoomItemHandler > ();

				dragItem.combiner = combiner;
				dragItem.dragScaleVector = combiner.dragScaleVector;

				combiner.objList.Add (draggingObject);
			}

			draggingObject = null;
		}

		// 放下是位置重製
		if (draggingObject) {
			draggingObject.transform.localScale = Vector3.one;
			FixedObjStayPosition (ref eventData);
		}

		isDragSelf = false;
	}


	/// <summary>
	/// When the drop point lies outside the combiner's stay area, the object's x and y jump to that
	/// area's position while its z is kept; without a combiner or stay area nothing changes.
	/// </summary>
	void FixedObjStayPosition (ref PointerEventData eventData) {
		if (combiner == null || combiner.stayItemCanvas == null) {
			return;
		}
		if(!RectTransformUtility.RectangleContainsScreenPoint(combiner.stayItemCanvas , eventData.position, eventData.pressEventCamera))
		{
			Vector3 cavasVector = combiner.stayItemCanvas.position;
			Transform tmpTransform = draggingObject.transform;
			draggingObject.transform.position = 
				new Vector3 (cavasVector.x, cavasVector.y,tmpTransform.position.z);
		}
	}

	/// <summary>
	/// 根據拖動變更物件位置
	/// </summary>
	/// <param name="eventData">Event data.</param>
	private void SetDraggedPosition(PointerEventData eventData) {

		// With a combiner, pointer positions outside its drag canvas leave the object where it is,
		// and a position over the trash area destroys the object and removes it from the
		// combiner's list.
		if (combiner != null) {
			if(!RectTransformUtility.RectangleContainsScreenPoint(combiner.dragItemCanvas , eventData.position, eventData.pressEventCamera))
			{
				return;	
			}

			if (RectTransformUtility.RectangleContainsScreenPoint(combiner.trash, eventData.position, eventData.pressEventCamera)) {
				combiner.objList.Remove (draggingObject);
				GameObject.Destroy (draggingObject);
				return;
			}

		}

		var rt = draggingObject.GetComponent<RectTransform>();
		Vector3 globalMousePos;

		// The screen point is projected onto the drag plane with the pressing camera; if the
		// projection fails, the object keeps its last position.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(draggingPlane, eventData.position, eventData.pressEventCamera, out globalMousePos)) {
			rt.position = globalMousePos;
			rt.rotation = draggingPlane.rotation;
		}

	}

	/// <summary>
	/// 用來找父元件或性
	/// </summary>
	/// <returns>The in parents.</returns>
	/// <param name="obj">Object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T FindInParents<T> (GameObject obj) where T : Component
	{

		// Checks the object itself first, then each ancestor in turn, and returns the first T
		// found, or null when there is none.
		if (obj == null) return null;

		var comp = obj.GetComponent<T>();

		if (comp != null) {
			return comp;
		}

		Transform parent = obj.transform.parent;

		while(parent != null && comp == null) {
			comp = parent.gameObject.GetComponent<T>();
			parent = parent.parent;
		}

		return comp;
	}
}
