/*
 * Moves this object's local position by a velocity each frame and then multiplies the velocity by
 * accel. If autoDestroy is set, only this component is removed once the speed falls below 0.1.
 */
using UnityEngine;

public class AutoVelocity : MonoBehaviour
{
    private Vector3         m_Velocity;
    private float           m_Accel;
    private bool            m_bAutoDestroy;

    public Vector3  velocity
    {
        get { return m_Velocity; }
        set { m_Velocity = value; }
    }

    public float    accel
    {
        get { return m_Accel; }
        set { m_Accel = value; }
    }

    public bool autoDestroy
    {
        get { return m_bAutoDestroy; }
        set { m_bAutoDestroy = value; }
    }


	void Start ()
    {
	}

	void Update ()
    {
        Vector3 pos;

        pos = gameObject.transform.localPosition;
        pos += m_Velocity;

        // Steps are per frame and are not scaled by elapsed time; with accel 0.5 and velocity
        // (1,0,0), the steps are 1, 0.5, 0.25 and 0.125, then the component is removed, and an
        // accel left at 0 stops motion after one step.
        m_Velocity *= m_Accel;

        gameObject.transform.localPosition = pos;

        if (m_bAutoDestroy)
        {
            if (m_Velocity.sqrMagnitude < 0.01f)
            {
                Destroy(this);
            }
        }
	}
}
