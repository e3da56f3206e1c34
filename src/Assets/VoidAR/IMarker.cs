// A marker in the scene: the target file it stands for, and showing or hiding it.
public interface IMarker
{
    string GetPath();
    void SetActive(bool active);
}
