/*
 * Plays the coroutine-driven sequence shown when a zone is cleared. First comes a checkpoint
 * banner, or a finish and congratulation banner when a later round comes back to the home town.
 * Then it shows the zone name and clear time. In Endless Journey it also fills a ten-slot card box
 * with the cards picked up in the zone. Each step sets an Animator trigger and then polls a flag
 * on a paired AnimationEvent component before going on. The static s_nShowFinishedCount carries
 * the number of filled slots from one call to the next, and a full box grants one life.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public GameObject   checkpoint;
    public Animator     checkpoint_anim;
    public AnimationEvent checkpoint_animevent;
    public UISprite     checkpoint_sprite;

    public GameObject   congra;
    public Animator     congra_anim;
    public AnimationEvent congra_animevent;
    public UISprite     congra_sprite;

    public GameObject   zonechange;
    public Animator     zonechange_anim;
    public AnimationEvent zonechange_animevent;
    public UISprite     zone_sprite;

    public GameObject   getitem;
    public Animator     getitem_anim;
    public AnimationEvent getitem_animevent;

    public GameObject   oneup;
    public Animator     oneup_anim;
    public AnimationEvent oneup_animevent;

    public mapManager   m_MapMan;

    /// <summary>
    /// Number of card slots, 0 to 9, already filled by earlier zones. It is static, so it is kept
    /// between calls and instances, and it is wrapped modulo 10 at the end of each Endless Journey
    /// sequence.
    /// </summary>
    public static int   s_nShowFinishedCount;


	void Start()
    {

	}

	void Update()
    {
	}

    //——— チェックポイント演出 ———
    public IEnumerator Animation_Exec( int p_nZoneNum )
    {
        // The map manager is looked up by tag on every call and cached in the field; the item
        // section needs it for the player.
        m_MapMan = GameObject.FindGameObjectWithTag( mapManager.eTag ).GetComponent<mapManager>();

        // Index of the zone being entered, wrapping to 0 after the last zone. For example,
        // p_nZoneNum = c_nAllZoneNum - 1 gives 0.
        int a_nZoneNum = (p_nZoneNum + 1) % def.c_nAllZoneNum;
        // The finish banner applies only after round 1 and never in ranking mode; reaching the
        // home town in round 1 shows the plain checkpoint.
        if( mapManager.s_nRound != 1 && a_nZoneNum == def.c_nHomeTown && !def.isRanking )
        {
            if( def.isBurarinpic )
            {
                checkpoint_sprite.spriteName = "sgn_finish";
                checkpoint_sprite.MakePixelPerfect();

                checkpoint_anim.SetTrigger( "checkpoint" );
                while( !checkpoint_animevent.bWait )
                {
                    yield return 0;
                }
                // Holds the finish banner for one more second before swapping it for the
                // congratulation banner.
                yield return new WaitForSeconds( 1.0f );
                checkpoint.SetActive( false );

                congra_sprite.spriteName = "sgn_congra2";
                congra_sprite.MakePixelPerfect();
                congra_anim.SetTrigger( "congra_BP" );
            }
            if( def.isEndlessJourney )
            {
                congra_anim.SetTrigger( "congra" );
            }
            // Both modes wait on the congratulation banner's bWait flag before the zone display
            // starts.
            while( !congra_animevent.bWait )
            {
                yield return 0;
            }
        }
        else
        {
            checkpoint_anim.SetTrigger( "checkpoint" );
            while( !checkpoint_animevent.bWait )
            {
                yield return 0;
            }
        }
        yield return new WaitForSeconds( 0.2f );

        if( def.isBurarinpic )
        {
            // Burarinpic converts the raw zone index into its own numbering before the sprite name
            // is built.
            p_nZoneNum = mapManager.BPZoneNum_Get( p_nZoneNum );
        }

        //—— ゾーン名表示 ——
        zone_sprite.spriteName = string.Format( "zone{0:00}", (p_nZoneNum) );
        // The format pads the zone to two digits, so zone 3 selects the sprite "zone03".
        // MakePixelPerfect then resizes the sprite to match the new image.
        zone_sprite.MakePixelPerfect();

        //—— クリアタイム ——
        GameObject time_Minute = zonechange.transform.FindChild( "time/time_Minute" ).gameObject;
        // Each part of the clear time from scn_game.timeMeasure is drawn with two digits, using
        // the "num_t" number sprites.
        def.DrawNumber( time_Minute, 2, scn_game.timeMeasure.nMinute, "num_t", false, false );
        GameObject time_Second = zonechange.transform.FindChild( "time/time_Second" ).gameObject;
        def.DrawNumber( time_Second, 2, scn_game.timeMeasure.nSecond, "num_t", false, false );
        GameObject time_MilliSecond = zonechange.transform.FindChild( "time/time_MilliSecond" ).gameObject;
        def.DrawNumber( time_MilliSecond, 2, scn_game.timeMeasure.nMilliSecond, "num_t", false, false );

        // If neither branch applies, no trigger is set, and the wait below relies on
        // zonechange_animevent.bWait already being set.
        if( def.isEndlessJourney )
        {
            zonechange_anim.SetTrigger( "inScreen_EJ" );
        }
        else if( def.isBurarinpic || def.isRanking )
        {
            zonechange_anim.SetTrigger( "inScreen_BP" );
        }
        while( !zonechange_animevent.bWait )
        {
            yield return 0;
        }

        //—— ゾーンクリア時のアイコン表示 ——
        {
            Player a_Player = m_MapMan.m_Player;
            // Slots from s_nShowFinishedCount up to, but not including, a_nEnd receive this
            // stage's new cards.
            int a_nEnd = s_nShowFinishedCount + a_Player.nItemGetCount_Stage;

            GameObject itemRoot = getitem.transform.FindChild( "itemRoot" ).gameObject;
            // Re-activates the slots filled in earlier zones, so the box appears with its earlier
            // cards before new ones are added. An entry is read only if the item list is long
            // enough.
            for( int i = 0; i < s_nShowFinishedCount; i++ )
            {
                GameObject card = itemRoot.transform.GetChild( i ).FindChild( "item_00" ).gameObject;
                UISprite card_sprite = card.GetComponent<UISprite>();
                Animator card_anim = itemRoot.transform.GetChild( i ).GetComponent<Animator>();
                if( a_Player.m_GetItemList.Count > i )
                {
                    card_sprite.spriteName = a_Player.m_GetItemList[i];
                }
                card_anim.SetTrigger( "active" );
            }
            yield return new WaitForSeconds( 0.5f );

            if( def.isEndlessJourney )
            {
                // カードBOX
                getitem_anim.SetTrigger( "inScreen" );
                while( !getitem_animevent.bWait )
                {
                    yield return 0;
                }
                int a_nIndex = 0;
                for( int i = s_nShowFinishedCount; i < a_nEnd; i++ )
                {
                    // The ten slots are reused in a circle. For example, 8 filled slots and 3 new
                    // cards give i = 8, 9, 10, which map to slots 8, 9 and 0.
                    a_nIndex = i % 10;
                    GameObject item = itemRoot.transform.GetChild( a_nIndex ).FindChild( "item_00" ).gameObject;
                    UISprite item_sprite = item.GetComponent<UISprite>();
                    Animator item_anim = itemRoot.transform.GetChild( a_nIndex ).GetComponent<Animator>();
                    AnimationEvent item_animevent = itemRoot.transform.GetChild( a_nIndex ).GetComponent<AnimationEvent>();
                    // After the list has been trimmed by ten, slot 0 reads the list's new first
                    // entry, which is the eleventh card collected.
                    if( a_Player.m_GetItemList.Count > a_nIndex )
                    {
                        item_sprite.spriteName = a_Player.m_GetItemList[a_nIndex];
                    }
                    item_sprite.MakePixelPerfect();
                    item_anim.SetTrigger( "show" );
                    while( !item_animevent.bAnimEnd )
                    {
                        yield return 0;
                    }
                    // The flag is cleared so that the next card placed in the same slot waits for
                    // its own "show" animation.
                    item_animevent.bAnimEnd = false;

                    // Filling the last slot, slot 9, completes the box. That plays the 1UP
                    // animation on the banner and on every slot, adds a life and drops the ten
                    // cards just shown.
                    if( a_nIndex == 9 )
                    {
                        yield return new WaitForSeconds( 0.5f );
                        oneup_anim.SetTrigger( "1UP" );
                        CSTransform.SetPos_X( oneup.transform, m_MapMan.fAddWidth / 2f );
                        for( int ii = 0; ii < itemRoot.transform.childCount; ii++ )
                        {
                            itemRoot.transform.GetChild( ii ).GetComponent<Animator>().SetTrigger( "1UP_anim" );
                        }

                        // The extra life is granted only below Player.s_nLifeMax, so the count
                        // never exceeds the cap.
                        if( a_Player.nLife < Player.s_nLifeMax )
                        {
                            a_Player.nLife += 1;
                        }
                        scn_game a_Scn = GameObject.FindGameObjectWithTag( scn_game.s_Tag ).GetComponent<scn_game>();
                        // The life counter shows nLife - 1, as one digit.
                        def.DrawNumber( a_Scn.lifenum, 1, a_Player.nLife - 1, "num_m", false, false );
                        // Waits 3.1 seconds before resuming the paused 1UP animation, then waits
                        // for it to end.
                        yield return new WaitForSeconds( 4.0f - 0.9f );
                        oneup_animevent.AnimationResume();
                        while( !oneup_animevent.bAnimEnd )
                        {
                            yield return 0;
                        }

                        // ゾーンクリア時に取得したゾーン数毎に表示しているので条件に合致したらデータを消す
                        a_Player.m_GetItemList.RemoveRange( 0, 10 );
                    }
                }
                s_nShowFinishedCount += a_Player.nItemGetCount_Stage;
                // Continuing the example above, (8 + 3) % 10 leaves one filled slot for the next
                // zone.
                s_nShowFinishedCount %= 10;
                yield return new WaitForSeconds( 0.2f );
            }
        }
    }
}
