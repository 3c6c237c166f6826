/*
 * Keeps a client estimate of server time in whole seconds by pinning the last server value to
 * Unity's realtimeSinceStartup, then turns it into DateTime values, traditional double-hour and
 * quarter labels (text and voice), remaining-time text, weekdays and month figures. Until
 * SetGameTime runs, the anchor is zero and GetTimestamp simply counts seconds since startup. Every
 * second-to-date conversion goes through mGreenTime, so server seconds read as UTC+8 wall-clock
 * time. Each text method picks its language from GlobalBehaviour's UseEnglish at the moment of the
 * call.
 */
using UnityEngine;
using System;
public class CGameTime
{
    static private CGameTime sInstance = null;
    /// <summary>
    /// Created on first access; all state lives on this one instance, apart from the static
    /// mGreenTime.
    /// </summary>
    static public CGameTime Instance
    {
        get
        {
            if( sInstance == null )
            {
                sInstance = new CGameTime( );
            }
            return sInstance;
        }
    }
    CGameTime( )
    {
        // Offset of the device clock from UTC+8. On a UTC+0 device this is about -8 hours; on a
        // UTC+9 device it is about +1 hour.
        localTimeSpan = DateTime.Now - DateTime.UtcNow.AddHours( 8 );
    }
    /// <summary>
    /// Server seconds from the last SetGameTime; GetTimestamp counts forward from it.
    /// </summary>
    uint m_qwLastConfirmTimer = 0;

    /// <summary>
    /// realtimeSinceStartup at the moment m_qwLastConfirmTimer was stored.
    /// </summary>
    public float m_fTimer = 0f;
    /// <summary>
    /// Fixed index into both solar-term arrays; GetSolarTerm always returns entry 9 (夏至 / Summer
    /// Solstice).
    /// </summary>
    public const int SOLAR_TERM = 9;
    //当前服务器时间(单位——秒)

    public uint GetTimestamp( )
    {
        // Elapsed real time is cut to whole seconds before it is added. With an anchor of 1000 set
        // at 50.0 and a current reading of 53.7, (uint)3.7 = 3, so the result is 1003.
        uint ret = (uint)( Time.realtimeSinceStartup - m_fTimer ) + m_qwLastConfirmTimer;
        return ret;
    }

    public static DateTime GetDateTimeBySecond( uint second )
    {
        // Second 0 maps to 1970-01-01 08:00, the UTC+8 reading of the Unix epoch.
        return mGreenTime.AddSeconds( second );
    }

    public static uint GetSecondByDateTime( DateTime dateTime )
    {
        // Inverse of GetDateTimeBySecond; fractional seconds are cut off by the cast.
        return (uint)( dateTime - mGreenTime ).TotalSeconds;
    }

    public void SetGameTime( ulong time )
    {
        // Anchor value and anchor moment are set together, so GetTimestamp restarts its count from
        // this server value.
        m_qwLastConfirmTimer = (uint)time;
        m_fTimer = Time.realtimeSinceStartup;
        CNetSys.GetInstance.SetOnLineState( );
    }

    /// <summary>
    /// Twenty-four labels, each shown for ten real minutes, so the whole cycle repeats every four
    /// real hours (see GetGameHour).
    /// </summary>
    private string[] mHourArray = new string[] {
        "子初","子正","丑初","丑正","寅初","寅正",
        "卯初","卯正","辰初","辰正","巳初","巳正",
        "午初","午正","未初","未正","申初","申正",
        "酉初","酉正","戌初","戌正","亥初","亥正",
    };
    private string[] mEnHourArray = new string[] {
        "Zi 1","Zi 2","Chou 1","Chou 2","Yin 1","Yin 2",
        "Mao 1","Mao 2","Chen 1","Chen 2","Si1","Si 2",
        "Wu 1","Wu 2","Wei 1","Wei 2","Shen 1","Shen 2",
        "You 1","You 2","Xu 1","Xu 2","Hai 1","Hai 2",
    };
    private string[] quarterArray = new string[] {
        "初刻","二刻","三刻","末刻",
    };
    private string[] enQuarterArray = new string[] {
        " quarter 1"," quarter 2"," quarter 3"," quarter 4",
    };

    private string[] chineseSolarTerms = new string[] {
        "立春","雨水","惊蛰","春分","清明","谷雨","立夏","小满","芒种","夏至","小暑","大暑","立秋","处暑","白露","秋分","寒露","霜降","立冬","小雪","大雪","冬至","小寒","大寒"
    };
    private string[] englishSolarTerms = new string[] {
        "Beginning of Spring","Rain Water","Awakening of Insects","Spring Equinox","Pure Brightness","Grain Rain","Beginning of Summer","Grain Buds","Grain in Ear","Summer Solstice","Minor Heat","Major Heat",
        "Beginning of Autumn","End of Heat","White Dew","Autumn Equinox","Cold Dew","Frost's Descent","Beginning of Winter","Minor Snow","Major Snow","Winter Solstice","Minor Cold","Major Cold"
    };


    //任何对gametime为基类的更新
    public void Confirm( )
    {
        NetClient.ClientSendCommand( new LoginClientCmd.stUserGameTimeTimerClientCmd( ) { gameSecTime = GetTimestamp( ) },
            false );
    }
    public string GetCertainTime( uint second )
    {

        DateTime dt = GetDateTimeBySecond( second );
        string result = dt.ToString( "yyyy-MM-dd HH:mm:ss" );
        return result;
    }
    public string GetGameHour( )
    {
        DateTime dt = GetServerDateTime( );
        // Minute of the day mod 240, divided by 10, gives 0..23. At 13:25: 805 % 240 = 85, and 85
        // / 10 = 8, which is "辰初".
        int index = ( dt.Hour * 60 + dt.Minute ) % ( 12 * 20 ) / 10;
        // Seconds into the hour mod 600, divided by 150, gives 0..3, so each ten-minute label
        // splits into four 150-second quarters. At 13:25:00: 1500 % 600 = 300, and 300 / 150 = 2,
        // which is the third quarter.
        int quarter = ( dt.Minute * 60 + dt.Second ) % ( 4 * 150 ) / 150;
        // English text has no solar term; Chinese text has the solar term appended with no
        // separator.
        if( GlobalBehaviour.GetInstance.UseEnglish )
            return mEnHourArray[index] + enQuarterArray[quarter];
        else
            return mHourArray[index] + quarterArray[quarter] + ( GlobalBehaviour.GetInstance.UseEnglish ? " " : "" ) + GetSolarTerm( dt );
    }
    public void PlayGameHour( )
    {
        DateTime dt = GetServerDateTime( );
        int index = ( dt.Hour * 60 + dt.Minute ) % ( 12 * 20 ) / 10;
        int quarter = ( dt.Minute * 60 + dt.Second ) % ( 4 * 150 ) / 150;
        if( GlobalBehaviour.GetInstance.UseEnglish )
        {
            GlobalBehaviour.GetInstance.PlayMsgTts( mEnHourArray[index] + enQuarterArray[quarter] );
        }
        else
        {
            // Frees channel 19 first so a new announcement does not overlap one already playing.
            AudioManager.GetInstance.StopAudio( 19u );
            // The prompt, hour clip, quarter clip and solar-term speech form a chain. Each later
            // step starts only from the previous clip's callback, and only when that callback
            // passes false; index and quarter are captured for clip names 0..23 and 0..3.
            AudioManager.GetInstance.PlayAudio( "Sound/Tips/playtime", AudioManager.AudioType.twonormal, null, 19u, delegate ( bool value )
            {
                if( !value )
                {
                    AudioManager.GetInstance.PlayAudio( "Voice/Time/Hour/" + index.ToString( ), AudioManager.AudioType.story, null, 19u, delegate ( bool value1 )
                     {
                         if( !value1 )
                         {
                             AudioManager.GetInstance.PlayAudio( "Voice/Time/Quarter/" + quarter.ToString( ), AudioManager.AudioType.story, null, 19u, delegate ( bool value2 )
                              {
                                  if( !value2 )
                                  {
                                      GlobalBehaviour.GetInstance.PlayMsgTts( GetSolarTerm( dt ) );
                                  }
                              } );
                         }
                     } );
                }
            } );
        }
    }
    public string GetSolarTerm( DateTime now )
    {
        // The date argument is not read; only the language decides which entry 9 comes back.
        if( !GlobalBehaviour.GetInstance.UseEnglish )
            return chineseSolarTerms[SOLAR_TERM];
        else
            return englishSolarTerms[SOLAR_TERM];
    }
    public int GetGameHourValue( )
    {
        DateTime dt = GetServerDateTime( );
        // Same cycle as GetGameHour, divided by 20, so it gives 0..11 with each value lasting 20
        // minutes. At 13:25: 85 / 20 = 4.
        return ( dt.Hour * 60 + dt.Minute ) % ( 12 * 20 ) / 20;
    }
    public string GetSecStamp( uint future, bool show = false )
    {
        uint timeNow = GetTimestamp( );
        // A target equal to the current time counts as past.
        if( future > timeNow )
        {
            future -= timeNow;
        }
        else
        {
            // With show set, a past target returns the expired text. Otherwise it becomes 0, and
            // GetTimeRemain gives "0秒" or "0 seconds ".
            if( show )
                return GlobalBehaviour.GetInstance.UseEnglish ? "Expired" : "已过期";
            else
                future = 0;
        }
        return GetTimeRemain( future );
    }
    public DateTime GetServerDateTime( )
    {
        // Same as GetDateTimeBySecond applied to the live timestamp.
        return mGreenTime.AddSeconds( GetTimestamp( ) );
    }
    public uint GetTimeMonth( )
    {
        DateTime now = GetServerDateTime( );
        return (uint)now.Month;
    }
    public string GetTimeRemain( uint second )
    {
        string result = "";
        bool useEnglish = GlobalBehaviour.GetInstance.UseEnglish;

        // Under a minute, only seconds are shown, even when the value is 0.
        if( second < 60 )
            return second.ToString( ) + ( useEnglish ? " seconds " : "秒" );

        // Units go from largest to smallest and any zero unit is left out. For 90061: 1 day,
        // remainder 3661; 1 hour, remainder 61; 1 minute, remainder 1; 1 second, giving
        // "1天1小时1分钟1秒". English parts each end with a space.
        uint remain = second / 86400;
        if( remain > 0 )
        {
            result += remain.ToString( ) + ( useEnglish ? " days " : "天" );
            second %= 86400;
        }
        remain = second / 3600;
        if( remain > 0 )
        {
            result += remain.ToString( ) + ( useEnglish ? " hours " : "小时" );
            second %= 3600;
        }
        remain = second / 60;
        if( remain > 0 )
        {
            result += remain.ToString( ) + ( useEnglish ? " minutes " : "分钟" );
            second %= 60;
        }
        if( second > 0 )
            result += second.ToString( ) + ( useEnglish ? " seconds " : "秒" );
        return result;
    }
    public byte ReturnWeekDay( )
    {
        DateTime date = GetServerDateTime( );
        if( date.Year == 0 || date.Month == 0 || date.Day == 0 )
            return 1;
        // DayOfWeek numbers Sunday as 0. Mapping it to 7 gives Monday=1 through Sunday=7, the
        // range GetWeekStr expects.
        byte wday = (byte)(int)date.DayOfWeek;
        if( wday == 0 )
            wday = 7;
        return wday;
    }

    public uint MonthDaysCount( )
    {
        DateTime date = GetServerDateTime( );
        if( date.Year == 0 || date.Month == 0 || date.Day == 0 )
            return 31;
        return (uint)DateTime.DaysInMonth( date.Year, date.Month );
    }
    public uint MonthDayIndex( )
    {
        DateTime date = GetServerDateTime( );
        if( date.Year == 0 || date.Month == 0 || date.Day == 0 )
            return 31;
        return (uint)date.Day;
    }

    public string GetWeekStr( int day )
    {
        string[] week;
        if( GlobalBehaviour.GetInstance.UseEnglish )
            week = new string[] { "Monday","Tuesday","Wednesday","Thursday","Friday","Saturday","Sunday" };
        else
            week = new string[] { "周一","周二","周三","周四","周五","周六","周日" };
        // Turns 1..7 into an array index 0..6; any other value throws IndexOutOfRangeException.
        --day;
        return week[day];
    }

    /// <summary>
    /// Unix epoch moved 8 hours ahead, so adding server seconds yields UTC+8 local time rather than
    /// UTC.
    /// </summary>
    internal static DateTime mGreenTime = new DateTime( 1970, 1, 1, 8, 0, 0, 0 );

    TimeSpan localTimeSpan;
    public int LocalOffsetMinutes
    {
        get
        {
            // Whole minutes between device time and UTC+8; about -480 on a UTC+0 device.
            return (int)localTimeSpan.TotalMinutes;
        }
    }
    /// <summary>
    /// Moves an hour/minute pair from UTC+8 to device time in place. Minutes are handled first so
    /// their carry can adjust the hour. Example: 10:45 on a UTC+5:30 device (offset -2:30) gives
    /// minutes 15 and hour 10, then hour 8, so 08:15.
    /// </summary>
    public void GetLocalTime( ref int hour, ref int minutes )
    {
        minutes += localTimeSpan.Minutes;
        if( minutes < 0 )
        {
            minutes += 60;
            --hour;
        }
        else if( minutes > 59 )
        {
            minutes -= 60;
            ++hour;
        }

        // After the hour offset, the hour wraps once into 0..23. For 02:30 with a -8 hour offset:
        // hour -6 + 24 = 18.
        hour += localTimeSpan.Hours;
        if( hour < 0 )
            hour += 24;
        else if( hour > 23 )
            hour -= 24;
    }
}
