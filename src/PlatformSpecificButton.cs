using UnityEngine;

public class PlatformSpecificButton : MonoBehaviour
{
    [SerializeField] bool enableAndroid;
    [SerializeField] bool enableApple = true;

    private void OnEnable()
    {
#if UNITY_ANDROID || UNITY_STANDALONE || UNITY_STV
        gameObject.SetActive(enableAndroid);
#endif
#if UNITY_IOS
        gameObject.SetActive(enableApple);
#endif
    }
}
