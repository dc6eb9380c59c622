/*
 * Holds game-wide constants and player settings stored in PlayerPrefs, so each setting property
 * reads or writes storage on every access. highScore and leaderBoardId both depend on
 * initialCorners, so changing initialCorners switches which score key and leaderboard are used.
 * The screen properties convert pixels into a density-scaled unit that Button uses for
 * hit-testing. unlockAchievement maps names to ids and reports them to Social, and it records
 * successful reports in memory only.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Config {
	public const float MATCH_RANGE = 5f;
	public const float FLASH_DURATION = 1f;
    public const int ORB_SIZE = 28;
    public const int ORB_CONTAINER_SIZE = 38;
    public const int ORB_HANDLE_WIDTH = 25;
    public const int ORB_HANDLE_OFFSET = -15;
    public const int ORB_HANDLE_OFFSET_INNER = 10;
    public const int ORB_HANDLE_OFFSET_OUTER = 8;
    public const float HUD_POINTS_DURATION = 1.2f;
    public const float ORB_PICKUP_OVERLAP = 0.5f;
    public const float RECTY_TTL = 3;
    public const float RECTY_FLASH_DURATION = 1;

    public static Color backgroundColor = new Color (30/255f, 30/255f, 30/255f, 50/255f);
    public static Color gameoverBackgroundColor = new Color (100/255f, 0/255f, 0/255f, 10/255f);
    /// <summary>
    /// Keyed by achievement id, not by name, and filled only by successful report callbacks, so it
    /// starts empty on each launch.
    /// </summary>
    public static readonly Dictionary<string, bool> achievementProgress = new Dictionary<string, bool>();
    public static readonly Dictionary<string, string> achievementIds = new Dictionary<string, string>(){
        {"4_level_3", "ACHIEVEMENT_ID_4_LEVEL_3"},
        {"4_level_6", "ACHIEVEMENT_ID_4_LEVEL_6"},
        {"4_level_9", "ACHIEVEMENT_ID_4_LEVEL_9"},
        {"4_level_12", "ACHIEVEMENT_ID_4_LEVEL_12"},
        {"4_level_15", "ACHIEVEMENT_ID_4_LEVEL_15"},
        {"6_level_3", "ACHIEVEMENT_ID_6_LEVEL_3"},
        {"6_level_6", "ACHIEVEMENT_ID_6_LEVEL_6"},
        {"6_level_9", "ACHIEVEMENT_ID_6_LEVEL_9"},
        {"6_level_12", "ACHIEVEMENT_ID_6_LEVEL_12"},
        {"6_level_15", "ACHIEVEMENT_ID_6_LEVEL_15"},
        {"8_level_3", "ACHIEVEMENT_ID_8_LEVEL_3"},
        {"8_level_6", "ACHIEVEMENT_ID_8_LEVEL_6"},
        {"8_level_9", "ACHIEVEMENT_ID_8_LEVEL_9"},
        {"8_level_12", "ACHIEVEMENT_ID_8_LEVEL_12"},
        {"8_level_15", "ACHIEVEMENT_ID_8_LEVEL_15"},
        {"001_no_rookie_anymore", "ACHIEVEMENT_ID_NO_ROOKIE_ANYMORE"}
    };
    
    public static Color[] colors = new Color[]{
        new Color(0, 100/255f, 255/255f),
        new Color(255/255f, 0, 200/255f),
        new Color(0, 255/255f, 0),
        new Color(255/255f, 0, 0),
        new Color(240/255f, 255/255f, 10/255f),
    };

    /// <summary>
    /// Any value other than 4 or 6 falls through to the 8 leaderboard.
    /// </summary>
    public static string leaderBoardId {
        get {
            if (Config.initialCorners == 4) {
                return "LEADERBOARD_ID_4";
            } else if (Config.initialCorners == 6) {
                return "LEADERBOARD_ID_6";
            } else {
                 return "LEADERBOARD_ID_8";
            }
        }
    }
    
    public static bool hexagonUnlocked {
        get {return PlayerPrefs.GetInt ("hexagonUnlocked", 0) == 1;}
        set {PlayerPrefs.SetInt ("hexagonUnlocked", value ? 1 : 0);}
    }
    
    public static bool octagonUnlocked {
        get {return PlayerPrefs.GetInt ("octagonUnlocked", 0) == 1;}
        set {PlayerPrefs.SetInt ("octagonUnlocked", value ? 1 : 0);}
    }

    public static int initialCorners {
        // Defaults to 4 when nothing has been stored.
        get {return PlayerPrefs.GetInt ("initialCorners", 4);}
        set {PlayerPrefs.SetInt ("initialCorners", value);}
    }
    
    public static int tutorialStep {
        get {return PlayerPrefs.GetInt ("tutorialStep", 0);}
        set {PlayerPrefs.SetInt ("tutorialStep", value);}
    }
    
    public static bool useGameCenter {
        // Defaults to true when the key is absent.
        get {return PlayerPrefs.GetInt ("useGameCenter", 1) == 1;}
        set {PlayerPrefs.SetInt ("useGameCenter", value ? 1 : 0);}
    }
    
    public static int highScore {
        get {
            // The key embeds the corner count, for example "6_highscore", so each shape keeps its
            // own high score.
            return PlayerPrefs.GetInt (String.Format ("{0}_highscore", Config.initialCorners), 0);
        }
        set {
            PlayerPrefs.SetInt (String.Format ("{0}_highscore", Config.initialCorners), value);
        }
    }
    
    public static bool muteMusic {
        // No default is given here, so an absent key reads as 0 and music starts unmuted.
        get {return PlayerPrefs.GetInt("muteMusic") == 1;}
        set {PlayerPrefs.SetInt ("muteMusic", value ? 1 : 0);}
    }
    
    public static float screenScale {
        // Screen dpi divided by 160, floored at 1. For example, 320 dpi gives 2, and any dpi below
        // 160 gives 1.
        get {return Mathf.Max(1f, Screen.dpi / 160f);}
    }
    
    public static int screenWidth {
        // For example, 1080 pixels at scale 2 gives 540; the cast truncates any fraction.
        get {return (int)(Screen.width / screenScale);}
    }
    
    public static int screenHeight {
        get {return (int)(Screen.height / screenScale);}
    }
    
    public static float[] RECTY_ANGLE_RANGE = {25f, 16.666668f, 12.5f};
    public static float SPEED_PER_LEVEL = 0.1f;
    
    public static void unlockAchievement (string achievementName) {
        // An unknown name makes the indexer throw KeyNotFoundException before anything is
        // reported.
        string achievementId = achievementIds [achievementName];
        
        // Skips reporting only after a success in this session.
        if (achievementProgress.ContainsKey (achievementId) && achievementProgress [achievementId]) {
            return;
        }
        // Reports 100 percent completion. The callback runs later, and a failed report leaves no
        // entry, so a later call reports again.
        Social.ReportProgress (
            achievementId, 
            100.0, 
            (bool success) => {
                if (success) {
                    achievementProgress [achievementId] = true;
                }
            }
        );
    }
}
