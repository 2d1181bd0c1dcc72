using UnityEngine;

public class UIInteractiveElement : InteractiveElement {
  
  [SerializeField]
  public Vector2 size = new Vector2(128f, 128f);
  
  #if UNITY_EDITOR
  private void OnDrawGizmosSelected() {
    Gizmos.color = Color.blue;
    Gizmos.DrawWireCube(position, new Vector3(size.x, size.y, 0f));
  }
  #endif
  
  public bool Contains(Vector3 point) {
    return rect.Contains(point);
  }

  private Rect rect {
    get { Vector3 position = this.position; return new Rect(position.x - size.x / 2f, position.y - size.y / 2f, size.x, size.y); }
  }  
}
