/*
 * Fades a sprite's alpha to zero and then destroys the whole object. It can optionally hold the
 * timer while the rigidbody moves faster than a speed threshold. Awake looks for the renderer and
 * body on this object, then on its first child.
 */
using UnityEngine;

public class FadeAndDestroyBasic : MonoBehaviour 
{
	public float m_FadeDelay = 0.25f;
	public float m_FadeTime = 0.5f;

	public bool m_WaitUntilStationary;

	public float m_StationaryVelocity = 0.2f;

	private SpriteRenderer _art;
	private Rigidbody2D _rig;
	private Material _mat;
	private Color _color;

	private float m_Timer;

	private void Awake()
	{
		_art = GetComponent<SpriteRenderer>();

		if(_art == null)
		{
			_art = gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>();
		}

		_rig = GetComponent<Rigidbody2D>();

		if (_rig == null)
		{
			_rig = gameObject.transform.GetChild(0).GetComponent<Rigidbody2D>();
		}

		_mat = _art.material;
		_color = _mat.color;
	}

	private void Update() 
	{
		// Comparing squared magnitudes avoids a square root.
		if (!m_WaitUntilStationary || _rig.velocity.sqrMagnitude < m_StationaryVelocity * m_StationaryVelocity) 
		{
			m_Timer += Time.deltaTime;

			if (m_FadeTime > 0.0f) 
			{
                Color c = _color;

                // With a delay of 0.25 and a fade time of 0.5, a timer of 0.5 gives an alpha of 1
                // - 0.5 = 0.5.
                c.a = 1.0f - Mathf.Clamp01((m_Timer - m_FadeDelay) / m_FadeTime);

				_art.material.color = c;
			}

			if ((m_Timer - m_FadeDelay) >= m_FadeTime) 
			{
				Destroy(gameObject);
			}
		}
	}
}
