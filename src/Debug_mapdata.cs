/*
 * Shows debug labels for the current zone: its scroll speed, man count and hole count. The values
 * come from the mapManager, which is found by object name on the first frame where it exists.
 */
using UnityEngine;



public class Debug_mapdata : MonoBehaviour
{
    public UILabel  speed_label;
    public UILabel  man_label;
    public UILabel  hoel_label;

    public mapManager m_mapMan;





	void Update ()
    {
        if( m_mapMan == null )
        {
            if( GameObject.Find( "mapManager" ) != null )
            {
                m_mapMan = GameObject.Find( "mapManager" ).GetComponent<mapManager>();
            }
            // Nothing to show until a mapManager is found.
            if( m_mapMan == null ) return;
        }
        // This is re-read every frame, so the labels follow zone changes.
        zoneData a_Zone = m_mapMan.GetZoneData( m_mapMan.nZoneNum );

        if( a_Zone != null)
        {
            speed_label.text    = a_Zone.fScrollSpeed.ToString();
            man_label.text      = a_Zone.nManNum.ToString();
            hoel_label.text     = a_Zone.nHoleNum.ToString();
        }


    }
}
