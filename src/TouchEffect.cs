/*
 * Destroys its own GameObject once more than 1.2 seconds of frame time have passed.
 */
using UnityEngine;

public class TouchEffect : MonoBehaviour {
    float duration = 0f;

    void Start()
    {
        duration = 0f;
    }

    void Update()
    {
        duration += Time.deltaTime;
        if(duration > 1.2f)
        {
            Destroy(gameObject);
        }
    }
}
