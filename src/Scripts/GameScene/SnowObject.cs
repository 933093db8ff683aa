/*
 * Update does nothing until Disable is called. After that it fades the sprite from opaque white to
 * transparent over fadeTime seconds and then destroys the object. Calling Disable again restarts
 * the fade from zero.
 */
using UnityEngine;

public class SnowObject : MonoBehaviour {
    public float fadeTime = 1f;

    private SpriteRenderer _spriteRenderer;
    private bool _disable;
    private float _time;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (_disable == false)
        {
            return;
        }

        _time += Time.deltaTime;
        if (_spriteRenderer != null)
        {
            _spriteRenderer.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), _time / fadeTime);
        }
        if (_time >= fadeTime)
        {
            Destroy(gameObject);
        }
    }

    public void Disable()
    {
        _disable = true;
        _time = 0;
    }
}
