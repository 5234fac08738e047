/*
 * Static helpers that replace or offset one axis of a Transform's position, local scale or Euler
 * rotation while keeping the other two axes, plus a planar angle between two transforms. Each
 * method reads the current vector, builds a new one with one component changed, and writes it back
 * in a single assignment. A null transform makes every method return without doing anything, and
 * Atan2_Get_Euler returns 0 in that case.
 */
using UnityEngine;

public static class CSTransform   // 変更しないでください
{
    
    /// <summary>
    /// With the default p_bLocal true, the value is relative to the parent; false reads and writes
    /// the world position, so the kept axes always come from the same space that is written.
    /// </summary>
    public static void SetPos_X( Transform p_Transform, float p_fX, bool p_bLocal = true )
    {
        if ( p_Transform == null )  { return; }
        
        // The zero start value is overwritten in both branches; it only gives the variable a
        // definite assignment.
        Vector3 m_Pos = Vector3.zero;
        
        if ( p_bLocal )
        {
            m_Pos = new Vector3( p_fX, p_Transform.localPosition.y, p_Transform.localPosition.z );
            p_Transform.localPosition = m_Pos;
        }
        else
        {
            m_Pos = new Vector3( p_fX, p_Transform.position.y, p_Transform.position.z );
            p_Transform.position = m_Pos;
        }
    }
    
    
    /// <summary>
    /// Adds to the current coordinate instead of replacing it, so local x 10 with p_fAdd -3 leaves
    /// x at 7; with p_bLocal false the offset is in world units.
    /// </summary>
    public static void AddPos_X( Transform p_Transform, float p_fAdd, bool p_bLocal = true )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Pos = Vector3.zero;
        
        if ( p_bLocal )
        {
            m_Pos = new Vector3( p_Transform.localPosition.x + p_fAdd,
                                 p_Transform.localPosition.y,
                                 p_Transform.localPosition.z );
            
            p_Transform.localPosition = m_Pos;
        }
        else
        {
            m_Pos = new Vector3( p_Transform.position.x + p_fAdd,
                                 p_Transform.position.y,
                                 p_Transform.position.z );
            
            p_Transform.position = m_Pos;
        }
    }
    
    
    /// <summary>
    /// Same pattern as SetPos_X on the y axis; x and z are kept from the chosen space.
    /// </summary>
    public static void SetPos_Y( Transform p_Transform, float p_fY, bool p_bLocal = true )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Pos = Vector3.zero;
        
        if ( p_bLocal )
        {
            m_Pos = new Vector3( p_Transform.localPosition.x,
                                 p_fY,
                                 p_Transform.localPosition.z );
            
            p_Transform.localPosition = m_Pos;
        }
        else
        {
            m_Pos = new Vector3( p_Transform.position.x,
                                 p_fY,
                                 p_Transform.position.z );
                                
            p_Transform.position = m_Pos;
        }
    }
    
    
    /// <summary>
    /// Offsets y in the chosen space, and repeated calls accumulate, so adding 2 three times moves
    /// y by 6.
    /// </summary>
    public static void AddPos_Y( Transform p_Transform, float p_fAdd, bool p_bLocal = true )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Pos = Vector3.zero;
        
        if ( p_bLocal )
        {
            m_Pos = new Vector3( p_Transform.localPosition.x,
                                 p_Transform.localPosition.y + p_fAdd,
                                 p_Transform.localPosition.z );
            
            p_Transform.localPosition = m_Pos;
        }
        else
        {
            m_Pos = new Vector3( p_Transform.position.x,
                                 p_Transform.position.y + p_fAdd,
                                 p_Transform.position.z );
                                
            p_Transform.position = m_Pos;
        }
    }
    
    
    /// <summary>
    /// Replaces z only; x and y keep their values from the same space.
    /// </summary>
    public static void SetPos_Z( Transform p_Transform, float p_fZ, bool p_bLocal = true )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Pos = Vector3.zero;
        
        if ( p_bLocal )
        {
            m_Pos = new Vector3( p_Transform.localPosition.x,
                                 p_Transform.localPosition.y,
                                 p_fZ );
            
            p_Transform.localPosition = m_Pos;
        }
        else
        {
            m_Pos = new Vector3( p_Transform.position.x,
                                 p_Transform.position.y,
                                 p_fZ );
                                
            p_Transform.position = m_Pos;
        }
    }
    
    
    /// <summary>
    /// Offsets z in the chosen space, so world z 5 with p_fAdd 1 becomes 6.
    /// </summary>
    public static void AddPos_Z( Transform p_Transform, float p_fAdd, bool p_bLocal = true )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Pos = Vector3.zero;
        
        if ( p_bLocal )
        {
            m_Pos = new Vector3( p_Transform.localPosition.x,
                                 p_Transform.localPosition.y,
                                 p_Transform.localPosition.z + p_fAdd );
            
            p_Transform.localPosition = m_Pos;
        }
        else
        {
            m_Pos = new Vector3( p_Transform.position.x,
                                 p_Transform.position.y,
                                 p_Transform.position.z + p_fAdd );
            
            p_Transform.position = m_Pos;
        }
    }
    
    
    /// <summary>
    /// The scale helpers have no space flag and always work on localScale, since Unity's world
    /// (lossy) scale is read-only.
    /// </summary>
    public static void SetScale_X( Transform p_Transform, float p_fX )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Scale = new Vector3( p_fX,
                                       p_Transform.localScale.y,
                                       p_Transform.localScale.z );
        
        p_Transform.localScale = m_Scale;
    }
    
    
    public static void SetScale_Y( Transform p_Transform, float p_fY )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Scale = new Vector3( p_Transform.localScale.x,
                                       p_fY,
                                       p_Transform.localScale.z );
        
        p_Transform.localScale = m_Scale;
    }
    
    
    public static void SetScale_Z( Transform p_Transform, float p_fZ )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Scale = new Vector3( p_Transform.localScale.x,
                                       p_Transform.localScale.y,
                                       p_fZ );
        
        p_Transform.localScale = m_Scale;
    }
    
    
    /// <summary>
    /// Adds to the scale component rather than multiplying it, so x 1 with p_fX 0.5 becomes 1.5,
    /// and a negative result mirrors that axis.
    /// </summary>
    public static void AddScale_X( Transform p_Transform, float p_fX )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Scale = new Vector3( p_Transform.localScale.x + p_fX,
                                       p_Transform.localScale.y,
                                       p_Transform.localScale.z );
        
        p_Transform.localScale = m_Scale;
    }
    
    
    public static void AddScale_Y( Transform p_Transform, float p_fY )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Scale = new Vector3( p_Transform.localScale.x,
                                       p_Transform.localScale.y + p_fY,
                                       p_Transform.localScale.z );
        
        p_Transform.localScale = m_Scale;
    }
    
    
    public static void AddScale_Z( Transform p_Transform, float p_fZ )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Scale = new Vector3( p_Transform.localScale.x,
                                       p_Transform.localScale.y,
                                       p_Transform.localScale.z + p_fZ );
        
        p_Transform.localScale = m_Scale;
    }
    
    
    /// <summary>
    /// The rotation helpers read and write eulerAngles, which is the world rotation, not
    /// localEulerAngles. The values read back are derived from the stored rotation and fall in 0 to
    /// 360, so the other two axes may differ from what was last written although the rotation is
    /// the same.
    /// </summary>
    public static void SetEuler_X( Transform p_Transform, float p_fX )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Euler = new Vector3( p_fX,
                                       p_Transform.eulerAngles.y,
                                       p_Transform.eulerAngles.z );
        
        p_Transform.eulerAngles = m_Euler;
    }
    
    
    public static void SetEuler_Y( Transform p_Transform, float p_fY )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Euler = new Vector3( p_Transform.eulerAngles.x,
                                       p_fY,
                                       p_Transform.eulerAngles.z );
        
        p_Transform.eulerAngles = m_Euler;
    }
    
    
    public static void SetEuler_Z( Transform p_Transform, float p_fZ )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Euler = new Vector3( p_Transform.eulerAngles.x,
                                       p_Transform.eulerAngles.y,
                                       p_fZ );
        
        p_Transform.eulerAngles = m_Euler;
    }
    
    
    /// <summary>
    /// Adds degrees to the world Euler x that is read back; reading 350 and adding 20 writes 370,
    /// which Unity stores as the same rotation as 10.
    /// </summary>
    public static void AddEuler_X( Transform p_Transform, float p_fX )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Euler = new Vector3( p_Transform.eulerAngles.x + p_fX,
                                       p_Transform.eulerAngles.y,
                                       p_Transform.eulerAngles.z );
        
        p_Transform.eulerAngles = m_Euler;
    }
    
    
    public static void AddEuler_Y( Transform p_Transform, float p_fY )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Euler = new Vector3( p_Transform.eulerAngles.x,
                                       p_Transform.eulerAngles.y + p_fY,
                                       p_Transform.eulerAngles.z );
        
        p_Transform.eulerAngles = m_Euler;
    }
    
    
    public static void AddEuler_Z( Transform p_Transform, float p_fZ )
    {
        if ( p_Transform == null )  { return; }
        
        Vector3 m_Euler = new Vector3( p_Transform.eulerAngles.x,
                                       p_Transform.eulerAngles.y,
                                       p_Transform.eulerAngles.z + p_fZ );
        
        p_Transform.eulerAngles = m_Euler;
    }


    /// <summary>
    /// Returns the angle in degrees of the line from p_T2 to p_T1, using their local x and y only,
    /// so the result is only comparable when both share a parent; p_T1 at (0,1) with p_T2 at the
    /// origin gives 90.
    /// </summary>
    public static float Atan2_Get_Euler( Transform p_T1, Transform p_T2 )
    {
        if ( p_T1 == null || p_T2 == null ) { return 0.0f; }

        float fRad = Mathf.Atan2( p_T1.localPosition.y - p_T2.localPosition.y,
                                  p_T1.localPosition.x - p_T2.localPosition.x );
        // The factor is 180 over pi, which converts atan2's result from -pi..pi radians to
        // -180..180 degrees.
        return fRad * 57.2957801818849f;
    }
}
