  /*
   * Places an NGUI label either at a local screen-space position or at a world point projected
   * through the main camera into NGUI camera space, then moves it each frame along mDirection
   * scaled by mVelocity and the scene's time delta. The overloads build on each other: the colour
   * variant sets the colour and calls the moving variant, which calls the base variant and then
   * stores direction and speed. The assets manager removes the object after the delay.
   */
  using UnityEngine;

public class FloatingText : MonoBehaviour {
  protected UILabel Label;
  protected float mVelocity;
  protected Vector3 mDirection = Vector3.zero; 

  public FloatingText() {

  }

  private void Awake() {
    if (Label == null)
    {
      Label = GetComponent<UILabel>();
    }

    //父结物体设置为NGUICamera父类，而不是NGUICamera(该脚本可以通过NGUICamera获取uiroot的瞬时位置)
    transform.parent = Game.NGUICamera.transform.parent;
    transform.transform.localScale = new Vector3(1, 1, 1);
  }

  void Update() {
    float timeElapse = GameScene.Singleton.TimeDelta;
    // mDirection starts at zero, so the label stays still until a moving overload sets it; for
    // example, direction (0,1,0), velocity 2 and delta 0.5 move it up 1 unit.
    transform.position += mDirection * mVelocity * timeElapse;
  }

  /// <summary>
  /// 飘字屏幕显示
  /// </summary>
  /// <param name="position">位置</param>
  /// <param name="text">显示的字符</param>
  /// <param name="delay">销毁时间</param>
  public void DisplayTextTagScreenPoint(Vector3 position, string text, float delay = 0.5f) {
    transform.localPosition = position;
    Label.text = text;
    Destroy(delay);
  }

  public void DisplayTextTagScreenPoint(Vector3 position, string text, Vector3 direction, float velocity, float delay = 0.5f) {
    DisplayTextTagScreenPoint(position, text, delay);
    mDirection = direction;
    mVelocity = velocity;
  }

  public void DisplayTextTagScreenPoint(Vector3 position, string text, Vector3 direction, float velocity, Color color, float delay = 0.5f) {
    Label.color = color;
    DisplayTextTagScreenPoint(position, text, direction, velocity, delay);
  }

  //世界坐标显示
  public void DisplayTextTagWorldPoint(Vector3 position, string text, float delay = 0.5f) {
    Vector3 screenPosition = Camera.main.WorldToScreenPoint(position);
    // The depth is set to 0, so only the screen x and y decide where the label lands.
    transform.position = Game.NGUICamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
    Label.text = text;
    Destroy(delay);
  }

  public void DisplayTextTagWorldPoint(Vector3 position, string text, Vector3 direction, float velocity, float delay = 0.5f) {
    DisplayTextTagWorldPoint(position, text, delay);
    mDirection = direction;
    mVelocity = velocity;
  }

  public void DisplayTextTagWorldPoint(Vector3 position, string text, Vector3 direction, float velocity, Color color, float delay = 0.5f) {
    Label.color = color;
    DisplayTextTagWorldPoint(position, text, direction, velocity, delay);
  }


  public void Destroy(float delay = 0) {
    // A delay of zero or less schedules nothing, so the object stays alive.
    if(delay > 0)
    {
      AssetsManager.Singleton.DestroyGameObject(gameObject, AssetsManager.ResType.UIObject, gameObject.name, delay, 0f);
    }
  
  }

  public void SetText(string text) {
    Label.text = text;
  }

  public void SetSize(int size) {
    Label.fontSize = size;
  }

  public void SetColor(Color color) {
    Label.color = color;
  }

  public void SetVelocity(float velocity) {
    mVelocity = velocity;
  }
}
