using UnityEngine;

public class QualityConfigure : MonoBehaviour {
    public int iOSLowQualityLevel = 6;
    public int iOSHighQualityLevel = 7;
    public int androidQualityLevel = 8;

    private void Awake() {
    #if UNITY_IOS
        QualitySettings.SetQualityLevel(Screen.dpi < 300f ? iOSLowQualityLevel : iOSHighQualityLevel, true);
    #elif UNITY_ANDROID
        QualitySettings.SetQualityLevel(androidQualityLevel, true);
    #endif
    }
}
