/*
 * Moves each background layer in x against the camera's x motion since the last frame, scaled by
 * the layer's depth. Start reads each layer's z once, so later depth changes are ignored.
 */
using UnityEngine;

public class ParallaxBehavior : MonoBehaviour
{
    public Transform[] _bg;
    private float[] _bgMoveScale;

    protected Transform _camera;
    protected Vector3 previousCameraPos;

    public float smoothing = 1f;

    void Awake()
    {
        _camera = Camera.main.transform;
    }

    void Start()
    {
        previousCameraPos = _camera.position;

        _bgMoveScale = new float[_bg.Length];

        for (int i = 0; i < _bg.Length; i++)
        {
            // A layer at z = 2 gets a scale of -2, so a camera step of +1 in x gives a target
            // shift of +2.
            _bgMoveScale[i] = _bg[i].position.z * -1;
        }
    }

    void Update()
    {
        for(int i=0; i<_bg.Length;i++)
        {
            float parallax = (previousCameraPos.x - _camera.position.x) * _bgMoveScale[i];

            float backgroundTargetPosX = _bg[i].position.x + parallax;

            Vector3 backgroundTargetPos = new Vector3(backgroundTargetPosX, _bg[i].position.y, _bg[i].position.z);

            // Lerping by smoothing * deltaTime covers only part of each frame's shift.
            _bg[i].position =Vector3.Lerp(_bg[i].position, backgroundTargetPos, smoothing * Time.deltaTime);
        }

        previousCameraPos = _camera.position;
    }
}
