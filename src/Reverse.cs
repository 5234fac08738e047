/*
 * Mirrors its object horizontally each frame by setting x scale to -1 or 1 from m_bReverseOn. When
 * m_bReverse is set, burarinpic mode turns mirroring on, endless or ranking mode turns it off, and
 * otherwise m_bReverseOn keeps its value.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;

public class Reverse : MonoBehaviour
{
    [SerializeField]
    public bool m_bReverse;

    public bool m_bReverseOn;
    // 毎フレーム更新
    void Update()
    {
        if (m_bReverse && def.isBurarinpic)
        {
            m_bReverseOn = true;
        }
        else if(m_bReverse)
        {
            if (def.isEndlessJourney || def.isRanking)
            {
                m_bReverseOn = false;
            }
        }

        if (m_bReverseOn) // もしウィンドウの反転が有効だったら
        {
            CSTransform.SetScale_X(this.transform, -1);
        }
        else // もしウィンドウの反転が無効だったら
        {
            CSTransform.SetScale_X(this.transform, 1);
        }
    }
}
