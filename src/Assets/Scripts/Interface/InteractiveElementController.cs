using System.Collections.Generic;
using UnityEngine;

public class InteractiveElementController : UIElement, UIEventListener {
  private const int DEFAULT_TOUCH_COUNT = 2;
  private const float MAX_SCREEN_DELTA = 400f;
  private const float DISTANCE          = 100f;
  
  [SerializeField]
  public Vector2 size;
  [SerializeField]
  public float scrollOffset = 64;
  [SerializeField]
  public float activeRadius = 1f;
  [SerializeField]
  public Collider planeCollider;
  [SerializeField]
  public Camera gameCamera;
  [SerializeField]
  public Camera uiCamera;
  [SerializeField]
  public List<UIInteractiveElement> uiElements;
  [SerializeField]
  public List<InteractiveElement> elements;
  [SerializeField]
  public ElementTouch[] touches = new ElementTouch[DEFAULT_TOUCH_COUNT];
  
  public event System.Action<Vector3>                         onTouchBegan;
  public event System.Action<Vector3, Vector2>                onTouchMoved;
  public event System.Action<Vector3>                         onTouchEnded;
  public event System.Action<int>                             onMultiTouch;
  public event System.Action<float>                           onZoom;
  public event System.Action<InteractiveElement>              onElementTouch;
  public event System.Action<InteractiveElement, Vector3>     onElementMoved;
  public event System.Action<InteractiveElement>              onElementTap;
  public event System.Action<InteractiveElement>              onElementSelectionCancel;
  public event System.Action<InteractiveElementController>    onSelectionCancel;
  
  public event System.Action<UIInteractiveElement, Vector3>              onElementSelect;
  public event System.Action<UIInteractiveElement, Vector3>              onElementDrag;
  public event System.Action<UIInteractiveElement, Vector3, Vector3>     onElementScroll;
  public event System.Action<UIInteractiveElement, Vector3>              onElementDrop;
  public event System.Action<UIInteractiveElement>                       onElementDragCancel;
  public event System.Action<Vector3>                                    onTap;

  public static InteractiveElementController controllerReference;
  public static InteractiveElementController Find() {
    if (controllerReference == null) { controllerReference = (InteractiveElementController) FindObjectOfType(typeof(InteractiveElementController)); }
    return controllerReference;
  }
  
  private Vector3 cameraDirection;
  private Vector3 colliderPosition;
  private Rect dragRect;
  private void Start() {
    gameCamera        = Camera.main;
    cameraDirection   = gameCamera.transform.forward;
    colliderPosition  = planeCollider.transform.position;
    float sizeY       = uiCamera.orthographicSize;
    float sizeX       = sizeY * uiCamera.aspect;
    sizeX            -= scrollOffset;
    sizeY            -= scrollOffset;
    dragRect          = new Rect(position.x - sizeX, position.y - sizeY, sizeX * 2f, sizeY * 2f);
  }
  
  #if UNITY_EDITOR
  private void OnDrawGizmosSelected() {
    if (uiCamera != null) {
      float sizeY = uiCamera.orthographicSize * 2f;
      float sizeX = sizeY * uiCamera.aspect;
      Gizmos.color = Color.blue;
      Gizmos.DrawWireCube(position, new Vector3(sizeX - scrollOffset*2f, sizeY - scrollOffset*2f, 0f));
    }
  }
  #endif

  public override bool show {
    get { return base.show; }
    set {
      base.show = value;
      if (!value) {
        for (int i = 0; i < touches.Length; i++) {
          touches[i].Release();
        }
      }
    }
  }

  private Rect bound {
    get { Vector3 position  = this.position; return new Rect(position.x - size.x / 2f, position.y - size.y / 2f, size.x, size.y); }
  }
  
  public void AddElement(InteractiveElement element) {
    elements.Add(element);
  }
  
  public void RemoveElement(InteractiveElement element) {
    elements.Remove(element);
  }
  
  private int touchCount {
    get {
      int count = 0;
      for (int i = 0; i < touches.Length; i++) { if (touches[i].active) count++; }
      return count;
    }
  }

  public int order { get { return depth; } }

  public bool Contains(Ray ray) {
    return show && bound.Contains(ray.origin);
  }

  //Collision
  public InteractiveElement GetElementAtPoint(Vector3 point) {
    InteractiveElement result   = null;
    float              distance = float.PositiveInfinity;
    int                priority = 0;
    for (int i = 0; i < elements.Count; i++) {
      InteractiveElement element = elements[i];
      if (!element.disable) {
        Vector3 elementPoint  = GetProjection(element.pivot, cameraDirection, colliderPosition);
        float   sqrDistance   = (new Vector2(point.x, point.z) - new Vector2(elementPoint.x, elementPoint.z)).sqrMagnitude;
        float   elementBound  = element.bound * element.bound;
        if (sqrDistance < elementBound && (element.priority > priority || (element.priority == priority && sqrDistance < distance))) {
          priority      = element.priority;
          distance      = sqrDistance;
          result        = element;
        }
      }
    }
    return result;
  }
  
  public InteractiveElement GetUIElementAtPoint(Vector3 point) {
    InteractiveElement result   = null;
    for (int i = 0; i < uiElements.Count; i++) {
      UIInteractiveElement element = uiElements[i];      
      if (element.Contains(point)) {
        return element;
      }
    }
    return result;
  }

  public bool SetEvent(UITouch touch) {
    if (touch.id > touches.Length - 1) return true;
    
    ElementTouch elementTouch = touches[touch.id];
    switch (touch.phase) {
      case TouchPhase.Began:      
        elementTouch.screenPoint      = elementTouch.previousPoint = touch.screenPosition;
      
        if (touchCount > 1) {
          CancelSelection();
          for (int i = 0; i < touches.Length; i++) { if (touches[i].active) touches[i].type = ElementTouch.Type.Zoom; }
          OnMultiTouch(touchCount);
        } else {
          InteractiveElement uiElement = GetUIElementAtPoint(touch.ray.origin);
          if (uiElement != null) {
            Ray ray = gameCamera.ScreenPointToRay(touch.screenPosition);
            RaycastHit hit = new RaycastHit();
            if (planeCollider.Raycast(ray, out hit, DISTANCE)) {
              elementTouch.element = uiElement;                
              elementTouch.type    = ElementTouch.Type.Drag;
              OnElementSelect((UIInteractiveElement)uiElement, hit.point);
            }
          } else {
            Ray ray = gameCamera.ScreenPointToRay(touch.screenPosition);
            RaycastHit hit = new RaycastHit();
            if (planeCollider.Raycast(ray, out hit, DISTANCE)) {
              InteractiveElement element = GetElementAtPoint(hit.point);
              if (element != null) {
                elementTouch.element = element;
                elementTouch.type    = ElementTouch.Type.Move;
                OnElementTouch(element);
              } else {
                elementTouch.element = null;
              }
              OnTouchBegan(hit.point);
            }
          }
        }
        break;
        
      case TouchPhase.Moved:
      case TouchPhase.Stationary:
        if (elementTouch.type == ElementTouch.Type.Zoom) {
          Vector2 point0 = elementTouch.previousPoint;
          for (int i = 0; i < touches.Length; i++) {
            if (touches[i].active && touches[i] != elementTouch) point0 -= touches[i].previousPoint; 
          }
          
          elementTouch.previousPoint = touch.screenPosition;
          Vector2 point1 = elementTouch.previousPoint;
          for (int i = 0; i < touches.Length; i++) {
            if (touches[i].active && touches[i] != elementTouch) point1 -= touches[i].previousPoint; 
          }
          
          OnZoom(point1.magnitude - point0.magnitude);
        } else if (elementTouch.type == ElementTouch.Type.Drag) {
          UIInteractiveElement uiElement = (UIInteractiveElement)elementTouch.element;
          if (uiElement.Contains(touch.ray.origin)) {
            Ray ray = gameCamera.ScreenPointToRay(touch.screenPosition);
            RaycastHit hit = new RaycastHit();
            if (planeCollider.Raycast(ray, out hit, DISTANCE)) {
              OnElementSelect(uiElement, hit.point);
            } 
          } else if (dragRect.Contains(touch.ray.origin)) {
            Ray ray = gameCamera.ScreenPointToRay(touch.screenPosition);
            RaycastHit hit = new RaycastHit();
            if (planeCollider.Raycast(ray, out hit, DISTANCE)) {
              OnElementDrag(uiElement, hit.point);
            }
          } else {
            Ray ray = gameCamera.ScreenPointToRay(touch.screenPosition);
            RaycastHit hit = new RaycastHit();
            if (planeCollider.Raycast(ray, out hit, DISTANCE)) {
              OnElementScroll(uiElement, touch.ray.origin.normalized, hit.point);
            }
          }
        } else {
          Ray ray = gameCamera.ScreenPointToRay(touch.screenPosition);
          RaycastHit hit = new RaycastHit();
          if (planeCollider.Raycast(ray, out hit, DISTANCE)) {
            if (elementTouch.element != null) {
              OnElementMoved(elementTouch.element, hit.point);
            }
            OnTouchMoved(hit.point, touch.screenPosition - elementTouch.previousPoint);
            elementTouch.previousPoint = touch.screenPosition;
          }
        }
        break;
        
      case TouchPhase.Ended:
        if (elementTouch.type == ElementTouch.Type.Zoom) {
        } else if (elementTouch.type == ElementTouch.Type.Drag) {
          UIInteractiveElement uiElement = (UIInteractiveElement)elementTouch.element;
          if (uiElement.Contains(touch.ray.origin)) {
            OnElementDragCancel(uiElement);
          } else if (dragRect.Contains(touch.ray.origin)) {
            Ray ray = gameCamera.ScreenPointToRay(touch.screenPosition);
            RaycastHit hit = new RaycastHit();
            if (planeCollider.Raycast(ray, out hit, DISTANCE)) {
              OnElementDrop(uiElement, hit.point);
            } else {
              OnElementDragCancel(uiElement);
            }
          } else {
            OnElementDragCancel(uiElement);
          }
        } else {
          Ray ray = gameCamera.ScreenPointToRay(touch.screenPosition);
          RaycastHit hit = new RaycastHit();
          if (planeCollider.Raycast(ray, out hit, DISTANCE)) {
            if (elementTouch.element != null) {
              InteractiveElement element = GetElementAtPoint(hit.point);
              if (elementTouch.element == element) {
                OnElementTap(element);
              } else {
                OnTouchEnded(hit.point);
              }
            } else {
              float screenDelta = (elementTouch.screenPoint - touch.screenPosition).sqrMagnitude;
              if (screenDelta < MAX_SCREEN_DELTA) OnTap(hit.point);
              OnTouchEnded(hit.point);
            }
          }
        }
        elementTouch.Release();
        break;
        
      case TouchPhase.Canceled:
        elementTouch.Release();
        break;
    }
    return true;
  }
  
  public List<T> GetElements<T>() where T : InteractiveElement {
    List<T> result = new List<T>();
    for (int i = 0; i < elements.Count; i++) {
      T element = elements[i] as T;
      if (element != null) { result.Add(element); }
    }
    return result;
  }
  
  private Vector3 GetProjection(Vector3 point, Vector3 direction, Vector3 plane) {
    return Utils.GetPointOnRay(point, direction, plane.y);
  }
  
  private void CancelSelection() {
    for (int i = 0; i < touches.Length; i++) {
      if (touches[i].element != null) {
        OnElementSelectionCancel(touches[i].element);
        touches[i].element = null;
      }
    }
    if (onSelectionCancel != null) onSelectionCancel(this);
  }

  private void OnElementSelectionCancel(InteractiveElement element) {
    if (onElementSelectionCancel != null) onElementSelectionCancel(element);
  }

  private void OnElementTouch(InteractiveElement element) {
    if (onElementTouch != null) onElementTouch(element);
  }
  
  private void OnElementMoved(InteractiveElement element, Vector3 point) {
    if (onElementMoved != null) onElementMoved(element, point);
  }
  
  private void OnElementTap(InteractiveElement element) {
    if (onElementTap != null) onElementTap(element);
  }
  
  private void OnElementSelect(UIInteractiveElement element, Vector3 point) {
    if (onElementSelect != null) onElementSelect(element, point);
  }
  
  private void OnElementDrag(UIInteractiveElement element, Vector3 point) {
    if (onElementDrag != null) onElementDrag(element, point);
  }
  
  private void OnElementScroll(UIInteractiveElement element, Vector3 vector, Vector3 point) {
    if (onElementScroll != null) onElementScroll(element, vector, point);
  }
  
  private void OnElementDrop(UIInteractiveElement element, Vector3 point) {
    if (onElementDrop != null) onElementDrop(element, point);
  }
  
  private void OnElementDragCancel(UIInteractiveElement element) {
    if (onElementDragCancel != null) onElementDragCancel(element);
  }
  
  private void OnTap(Vector3 point) {
    if (onTap != null) onTap(point);
  }
  
  private void OnTouchBegan(Vector3 point) {
    if (onTouchBegan != null) onTouchBegan(point);
  }

  private void OnTouchMoved(Vector3 point, Vector2 delta) {
    if (onTouchMoved != null) onTouchMoved(point, delta);
  }

  private void OnTouchEnded(Vector3 point) {
    if (onTouchEnded != null) onTouchEnded(point);
  }

  private void OnMultiTouch(int count) {
    if (onMultiTouch != null) onMultiTouch(count);
  }

  private void OnZoom(float delta) {
    if (onZoom != null) onZoom(delta);
  }

  [System.Serializable]
  public class ElementTouch {

    public enum Type { Move, Drag, Zoom }

    public Type            type;
    public Vector2         screenPoint;
    public Vector2         previousPoint;
    public InteractiveElement       element;

    public bool active { get { return screenPoint != Vector2.zero; } }

    public void Release() {
      screenPoint = Vector2.zero;
      type        = Type.Move;
      element     = null;
    }
  }
}
