/// <summary>
/// Environment.
/// 
/// Environment tag & animation component object.
/// Scene object tag AM2PM - defined in the tag manager.
/// Assigned to AM2PM Game object
/// </summary>
using UnityEngine;
using System;

/// <summary>
/// Start and End are "hh:mm" strings, parsed with TimeSpan.Parse every frame; an End at or before
/// Start makes a window that crosses midnight.
/// </summary>
[System.Serializable]
public class TimeAnimation
{
    public Animation    Animation = null;
    public string       Start = "00:00";
    public string       End = "06:00";
    public GameObject[] AssociatedObjects;
}

[ExecuteInEditMode]
public class Environment : MonoBehaviour
{
    /// <summary>
    /// Holds seconds since midnight; LateUpdate keeps it below 86400.
    /// </summary>
    public float    DayFraction     = 0.0f;
    /// <summary>
    /// Real minutes per game day. At 10, each real second advances 1440/10 = 144 game seconds, so
    /// 86400 seconds pass in 600.
    /// </summary>
    public float    DayCycleMinutes = 10.0f;
    public int      ClockHoursOffset= 0;
    public string   TimeOfDayInfo   = null;
    public TimeSpan TimeOfDay       = new TimeSpan();

    public bool     Fog             = false;
    public float    FogDensity;
    public float    LinearFogStart  = 0.0f;
    public float    LinearFogEnd;
    public Color    AmbientLight;

    public TimeAnimation[]  Animations;

    [HideInInspector]
    public bool Initialised = false;

    const int kSecondsPerHour = 3600;
    const int kSecondsPerDay = 86400;
    const int kMinutesPerDay = 24 * 60;

    void Start()
    {
        // Converts the hour offset to seconds: 6 gives 21600, which is 06:00.
        DayFraction = ClockHoursOffset * kSecondsPerHour;
    }

    public void Reset()
    {
        DayFraction = 0.0f;
        TimeOfDayInfo = string.Empty;
    }

    /// <summary>
    /// Looks up "Board" on every access and returns false if it or its RacerBoard is missing.
    /// </summary>
    bool UserPlaying
    {
        get
        {
            GameObject board = GameObject.Find( "Board" );
            RacerBoard racer = null != board ? board.GetComponent( typeof( RacerBoard ) ) as RacerBoard : null;
            return null != racer ? racer.UserPlaying : false;
        }
    }

    /// <summary>
    /// The first call copies the current RenderSettings into these fields; every call after pushes
    /// the fields back, including in edit mode. The clock advances only in play mode while the user
    /// is playing, but the windows are evaluated on every play-mode frame.
    /// </summary>
    void LateUpdate()
    {
        if ( !Initialised )
            Get();

        Set();

        if ( Application.isPlaying )
        {
            if ( UserPlaying )
            {
                DayFraction += Time.deltaTime * ( kMinutesPerDay / DayCycleMinutes );
                // Wraps past midnight back to 0.
                DayFraction = DayFraction % kSecondsPerDay;

                TimeOfDay = TimeSpan.FromSeconds( DayFraction );
                TimeOfDayInfo = string.Format( "{0:D2}:{1:D2} (24hr Clock)", TimeOfDay.Hours, TimeOfDay.Minutes );
            }

            foreach ( var animation in Animations )
            {
                var start = TimeSpan.Parse( animation.Start );
                var end = TimeSpan.Parse( animation.End );
                var time = TimeOfDay;

                bool active = false;

                // check for time wrap around
                if ( end <= start )
                {
                    // Example: window 22:00 to 06:00 at 02:00 is active through time <= end. end
                    // then becomes 30:00 and time 26:00, so the fraction is 4/8 = 0.5. Equal Start
                    // and End are active all day.
                    active = ( time >= start );
                    bool belowMidnight = ( active == false );
                    active |= ( time <= end );

                    end += new TimeSpan( 24, 0, 0 );
                    time += belowMidnight ? new TimeSpan( 24, 0, 0 ) : TimeSpan.Zero;

                }
                // default datum
                else
                {
                    active = (time >= start);
                    active &= (time <= end);
                }

                // active
                if ( active )
                {
                    // Normalised time between Start/End
                    float length = (end - start).Ticks;
                    // 0 at Start and 1 at End.
                    var fraction = (time - start).Ticks / length;

                    if ( animation.Animation != null )
                    {
                        animation.Animation.Play();
                        // Every clip state gets the same normalised time, so the animation follows
                        // the clock instead of playing freely.
                        foreach ( AnimationState state in animation.Animation )
                        {
                            state.normalizedTime = fraction;
                        }
                    }

                    foreach ( var target in animation.AssociatedObjects )
                    {
                        SetActiveRecurse( target, true );
                    }
                }
                // deactive
                else
                {
                    if ( animation.Animation != null )
                    {
                        animation.Animation.Stop();
                    }

                    foreach ( var target in animation.AssociatedObjects )
                    {
                        SetActiveRecurse( target, false );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the object and every descendant to state; children that have children recurse, which
    /// also sets them.
    /// </summary>
    public void SetActiveRecurse( GameObject ToggleGameObject, bool state )
    {
        ToggleGameObject.SetActive( state );

        foreach ( Transform child in ToggleGameObject.transform )
        {
            if ( child.transform.childCount > 0 )
                this.SetActiveRecurse( child.gameObject, state );

            child.gameObject.SetActive( state );
        }
    }

    /// <summary>
    /// Writes only fields that differ from RenderSettings.
    /// </summary>
    void Set()
    {
        if ( RenderSettings.fog != Fog )
            RenderSettings.fog = Fog;

        if ( RenderSettings.fogDensity != FogDensity )
            RenderSettings.fogDensity = FogDensity;

        if ( RenderSettings.fogStartDistance != LinearFogStart )
            RenderSettings.fogStartDistance = LinearFogStart;

        if ( RenderSettings.fogEndDistance != LinearFogEnd )
            RenderSettings.fogEndDistance = LinearFogEnd;

        if ( RenderSettings.ambientLight != AmbientLight )
            RenderSettings.ambientLight = AmbientLight;
    }

    /// <summary>
    /// Sets Initialised, so LateUpdate reads from RenderSettings only once.
    /// </summary>
    void Get()
    {
        Fog = RenderSettings.fog;
        FogDensity = RenderSettings.fogDensity;
        LinearFogStart = RenderSettings.fogStartDistance;
        LinearFogEnd = RenderSettings.fogEndDistance;
        AmbientLight = RenderSettings.ambientLight;
        Initialised = true;
    }
}
