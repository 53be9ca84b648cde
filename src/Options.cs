/*
 * Groups persisted user settings as static AppConfig fields, each created with a storage key, a
 * default, a description string and, for some ints, a validity check. Reset calls Delete on each
 * of the eleven settings, so a new setting added to a nested class must also be added there to be
 * cleared.
 */
using Belrador.System;

public static class Options
{
    public static void Reset()
    {
        Battle.CameraView.Delete();
        Battle.SkipShortStory.Delete();
        Battle.AutoSpeedUp.Delete();
        Battle.Effect.Delete();
        BGM.Volume.Delete();
        BGM.On.Delete();
        SE.Volume.Delete();
        SE.On.Delete();
        Voice.Volume.Delete();
        Voice.On.Delete();
        Notifications.On.Delete();
    }

    public static class Battle
    {
        /// <summary>
        /// Valid values are 0, 1 and 2, matching the three choices in the description; the default
        /// is 1.
        /// </summary>
        public static AppConfig<int> CameraView = new AppConfig<int>("Options.Battle.CameraView", 1, "近い/ふつう/遠い",
                                                                    (v => 0 <= v && v < 3)); //カメラビュー

        public static AppConfig<bool> SkipShortStory = new AppConfig<bool>("Options.Battle.SkipShortStory", false,
                                                                           "クリア済みのショートストーリーを表示しない");                         //ショートストーリーをスキップ

        public static AppConfig<bool> AutoSpeedUp = new AppConfig<bool>("Options.Battle.AutoSpeedUp", false,
                                                                           "クリア済みのショートストーリーを表示しない");

        /// <summary>
        /// Created with default 0 and a three-choice description, but no validity check is passed,
        /// unlike CameraView.
        /// </summary>
        public static AppConfig<int> Effect =
            new AppConfig<int>("Options.Battle.Effect", 0, "全エフェクトOFF/ダメージエフェクトのみ（奥義OFF/ブレスはON）/全エフェクトON");      //エフェクト設定
    }

    public static class BGM
    {
        /// <summary>
        /// Volumes accept 1 to 10 inclusive, so 0 fails the check, and sound is switched off
        /// through the separate On flag. The defaults are 10 here, 7 for SE and 9 for Voice.
        /// </summary>
        public static AppConfig<int> Volume = new AppConfig<int>("Options.BGM.Volume", 10, "BGM音量",
                                                                 (v => 1 <= v && v <= 10));          //BGM音量
        public static AppConfig<bool> On = new AppConfig<bool>("Options.BGM.On", true, "BGM ON"); //BGM ON
    }

    public static class SE
    {
        public static AppConfig<int> Volume = new AppConfig<int>("Options.SE.Volume", 7, "SE音量", (v => 1 <= v && v <= 10)); //SE音量
        public static AppConfig<bool> On = new AppConfig<bool>("Options.SE.On", true, "SE ON"); //SE ON
    }

    public static class Voice
    {
        public static AppConfig<int> Volume = new AppConfig<int>("Options.Voice.Volume", 9, "ボイス音量",
                                                                 (v => 1 <= v && v <= 10)); //ボイス音量
        public static AppConfig<bool> On = new AppConfig<bool>("Options.Voice.On", true, "ボイス ON"); //ボイス ON
    }

    public static class Notifications
    {
        public static AppConfig<bool> On =
            new AppConfig<bool>("Options.Notifications.On", true, "PUSH通知の有無"); //PUSH通知の有無
    }
}
