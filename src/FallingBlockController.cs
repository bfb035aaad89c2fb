using UnityEngine;

/// <summary>
/// This script controls the falling blocks in the middle bucket.
/// </summary>
public class FallingBlockController : MonoBehaviour
{

    #region Member Variables
    [SerializeField]
    private BoxCollider2D m_Collider = null;

    private bool m_bIsFalling = false;
    /// <summary>
    /// Range of the starting spin per frame in degrees, picked at random by Fall.
    /// </summary>
    private float MIN_ROTATION_RATE = 0.15f;
    private float MAX_ROTATION_RATE = 0.5f;

    private const float ROTATION_DELTA = 0.008f;

    private float m_fRotationDelta  = 0f;
    private float m_fRotationRate   = 0f;

    /// <summary>
    /// Fall speed starts at 0, as StopFalling resets it, and grows by 0.5 every frame, so the first
    /// frame moves 0.5, then 1.0, and so on. Both rates are per frame, so fall speed depends on
    /// frame rate.
    /// </summary>
    private float m_fFallingRate = 0f;
    private float m_fFallingDelta = 0.5f;
    #endregion

    #region Getters n Setters

    public bool IsFalling
    {
        get 
        { 
            return m_bIsFalling; 
        }
    }

    #endregion
    #region MonoBehaviour Functions

    /// <summary>
	/// Use this for initialization
	/// </summary>
	void Start () 
    {
	
	}

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        if (m_bIsFalling)
        {
            Vector3 rotVec      = Vector3.zero;
            Vector3 fallingVec  = Vector3.zero;

            m_fFallingRate      += m_fFallingDelta;

            fallingVec.y        =  -m_fFallingRate;

            this.gameObject.transform.localPosition += fallingVec;

            m_fRotationRate += m_fRotationDelta;
            rotVec.z = m_fRotationRate;

            this.gameObject.transform.Rotate(rotVec);
        }
    }
    #endregion

    #region Public functions

    public void Fall()
    {
        Vector3 pos = this.gameObject.transform.localPosition;

        Vector2 pos2D = new Vector2(pos.x, pos.y);

        // Work out if we have to fall left or right
        m_fRotationRate = Random.Range(MIN_ROTATION_RATE, MAX_ROTATION_RATE);

        m_fRotationDelta = ROTATION_DELTA;

        // Blocks left of the parent's centre spin the other way, the sign of the delta matching so
        // the spin speeds up rather than reversing.
        if (pos2D.x < 0f)
        {
            m_fRotationRate     = -m_fRotationRate;
            m_fRotationDelta    = -m_fRotationDelta;
        }

        m_bIsFalling = true;

        // Off while falling so the block stops taking collisions; StopFalling turns it back on.
        m_Collider.enabled = false;
    }

    public void StopFalling()
    {
        m_bIsFalling = false;
        m_fFallingRate = 0f;
        m_fRotationRate = 0f;

        m_Collider.enabled = true;
    }
    #endregion
}
