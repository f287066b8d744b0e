/// <summary>
/// Unity component that holds only a public index; its Start and Update do nothing.
/// </summary>
public class TutorialSprite : UnityEngine.MonoBehaviour {
    public int index;

    void Start() {
    }

    void Update() {
    }
}
