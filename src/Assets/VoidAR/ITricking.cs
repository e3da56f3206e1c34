// Markerless content: told the tracking state, shown or hidden.
public interface ITricking
{
    void UpdateTracking(int stateCode);
    void SetActive(bool active);
}
