using UnityEngine;

// The ripple image effect of the play camera: StartWave starts a wave from a world point, which runs
// for waveDuration seconds while enableEffect is on.
public class WaterWaveEffect : MonoBehaviour
{
    public bool enableEffect;
    public float waveDuration = 1.5f;

    private float waveStartTime;

    public void StartWave(Vector3 worldPos)
    {
        waveStartTime = Time.time;
        enableEffect = true;
    }

    void Update()
    {
        if (enableEffect && Time.time - waveStartTime >= waveDuration)
        {
            enableEffect = false;
        }
    }
}
