/*
 * Defines the message payloads that ReceiveMessageHandler passes along with the MonoBehaviour that
 * sent them. Setting loads the player's display and sound options when constructed, writes volumes
 * through to OptionUtility as they change, and persists everything in Save. Progress holds the
 * text speed mode and derives a speed and a wait value from it. Each remaining class carries one
 * field: a selection index, a finishing flag, menu visibility, a finish destination or a jump
 * destination.
 */
using System;
using UnityEngine;

public partial class DialogMessage
{
    public delegate void ReceiveMessageHandler(MonoBehaviour o, DialogMessage.IMessage m);

    /// <summary>
    /// 設定
    /// </summary>
    public class Setting : IMessage
    {
        /// <summary>
        /// This key stores only the back board's alpha; the color's RGB is always white.
        /// </summary>
        private const string BACK_BOARD_COLOR_KEY = "back_board_color";
        private const string ENABLE_VIBRATE_KEY = "enable_vibrate";
        private const string BGM_VOLUME = "bgm_volume";
        private const string SE_VOLUME = "se_volume";
        private const string VOICE_VOLUME = "voice_volume";

        public Color BackBoardColor;    // 背景ボードの色
        public bool EnableVibrate;          // 振動のON/OFF
        private float bgmVolume;
        /// <summary>
        /// Each volume setter passes the value to OptionUtility at once, so a change takes effect
        /// before Save, which writes the values again and then flushes.
        /// </summary>
        public float BgmVolume
        {
            set
            {
                bgmVolume = value;
                OptionUtility.SetBgmVolume( bgmVolume );
            }
            get
            {
                return bgmVolume;
            }
        } 
        private float seVolume;
        public float SeVolume
        {
            set
            {
                seVolume = value;
                OptionUtility.SetSeVolume( seVolume );
            }
            get
            {
                return seVolume;
            }
        }
        private float voiceVolume;  // 音声音量
        public float VoiceVolume
        {
            set
            {
                voiceVolume = value;
                OptionUtility.SetVoiceVolume( voiceVolume );
            }
            get
            {
                return voiceVolume;
            }
        }

        public Setting()
        {
            // The alpha defaults to 0.8 when the key has never been saved.
            var alpha = PlayerPrefs.GetFloat(BACK_BOARD_COLOR_KEY, 0.8f);
            BackBoardColor = new Color(1f, 1f, 1f, alpha);
            EnableVibrate = OptionUtility.IsVibration();
            // Assigning through the properties sends the values just read straight back to
            // OptionUtility.
            BgmVolume = OptionUtility.GetBgmVolume();
            SeVolume = OptionUtility.GetSeVolume();
            VoiceVolume = OptionUtility.GetVoiceVolume();
        }

        /// <summary>
        /// 保存.
        /// </summary>
        public void Save()
        {
            // Saves only the alpha, which the constructor uses to rebuild a white color.
            PlayerPrefs.SetFloat(BACK_BOARD_COLOR_KEY, this.BackBoardColor.a);
            OptionUtility.SetVibration( EnableVibrate );
            OptionUtility.SetBgmVolume( BgmVolume );
            OptionUtility.SetSeVolume( SeVolume );
            OptionUtility.SetVoiceVolume( VoiceVolume );
            OptionUtility.Save();
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 自分を複製する.
        /// </summary>
        public Setting Clone()
        {
            // A shallow copy of the backing fields that runs no setters, so a clone does not touch
            // OptionUtility until one of its volumes is assigned.
            return (Setting)MemberwiseClone();
        }
    }

    /// <summary>
    /// The first three values are manual tiers and AutoLow to AutoHigh are the matching auto tiers;
    /// the Change methods rely on this pairing.
    /// </summary>
    public enum Speed
    {
        ManualLow = 0,
        ManualNormal,
        ManualHigh,
        AutoLow,
        AutoNormal,
        AutoHigh,
        Skip,
        AutoBack,
    }

    public class Progress : IMessage
    {
        /// <summary>
        /// Starts as ManualLow, the enum's 0 value.
        /// </summary>
        public Speed CurrentSpeed;
        public float CurrentSpeedValue
        {
            get
            {
                // Skip and AutoBack run at 100; every other mode runs at 25.
                switch (this.CurrentSpeed)
                {
                    case Speed.Skip: return 100f;
                    case Speed.AutoBack: return 100f;
                    default: return 25f;
                }
            }
        }
        public float CurrentWaitValue
        {
            get
            {
                // Auto tiers wait 200, 100 and 25 from low to high, Skip and AutoBack wait 10, and
                // the manual modes wait 1.
                switch (this.CurrentSpeed)
                {
                    case Speed.AutoLow: return 200f;
                    case Speed.AutoNormal: return 100f;
                    case Speed.AutoHigh: return 25f;
                    case Speed.Skip: return 10f;
                    case Speed.AutoBack: return 10f;
                    default: return  1f;
                }
            }
        }
        public Progress()
        {
        }
        public bool IsSkip()
        {
            return (CurrentSpeed == Speed.Skip);
        }
        public bool IsAutoForward()
        {
            return (CurrentSpeed == Speed.AutoLow || CurrentSpeed == Speed.AutoNormal || CurrentSpeed == Speed.AutoHigh);
        }
        public bool IsAutoBackward()
        {
            return (CurrentSpeed == Speed.AutoBack);
        }
        /// <summary>
        /// Moves each manual tier to its auto tier, e.g. ManualNormal becomes AutoNormal; auto
        /// modes, Skip and AutoBack stay as they are.
        /// </summary>
        public void ChangeManual2Auto()
        {
            if (CurrentSpeed == Speed.ManualLow)
            {
                CurrentSpeed = Speed.AutoLow;
            } else if (CurrentSpeed == Speed.ManualNormal)
            {
                CurrentSpeed = Speed.AutoNormal;
            } else if (CurrentSpeed == Speed.ManualHigh)
            {
                CurrentSpeed = Speed.AutoHigh;
            }
        }
        /// <summary>
        /// The reverse mapping; Skip and AutoBack both drop to ManualLow, and manual modes stay as
        /// they are.
        /// </summary>
        public void ChangeAuto2Manual()
        {
            if (CurrentSpeed == Speed.AutoLow)
            {
                CurrentSpeed = Speed.ManualLow;
            } else if (CurrentSpeed == Speed.AutoNormal)
            {
                CurrentSpeed = Speed.ManualNormal;
            } else if (CurrentSpeed == Speed.AutoHigh)
            {
                CurrentSpeed = Speed.ManualHigh;
            } else if (CurrentSpeed == Speed.Skip || CurrentSpeed == Speed.AutoBack)
            {
                CurrentSpeed = Speed.ManualLow;
            }
        }
        /// <summary>
        /// Cycles AutoLow to AutoNormal to AutoHigh and back to AutoLow; any other mode stays as it
        /// is.
        /// </summary>
        public void ChangeNextAuto()
        {
            if (CurrentSpeed == Speed.AutoLow)
            {
                CurrentSpeed = Speed.AutoNormal;
            } else if (CurrentSpeed == Speed.AutoNormal)
            {
                CurrentSpeed = Speed.AutoHigh;
            } else if (CurrentSpeed == Speed.AutoHigh)
            {
                CurrentSpeed = Speed.AutoLow;
            }
        }
        public void Change2Back()
        {
            CurrentSpeed = Speed.AutoBack;
        }
        /// <summary>
        /// 自分を複製する.
        /// </summary>
        public Progress Clone()
        {
            // A shallow copy, so changing the clone's mode leaves this instance alone.
            return (Progress)MemberwiseClone();
        }
    }

    public class Select : IMessage
    {
        /// <summary>
        /// Index of the chosen option.
        /// </summary>
        public int SelectedIndex;
        public Select()
        {
        }
    }

    public class Critical : IMessage
    {
        public bool IsFinishing;
        public Critical()
        {
        }
    }

    public class Menu : IMessage
    {
        /// <summary>
        /// メニューを表示するか、false なら隠す
        /// </summary>
        public bool IsShown;
        public Menu()
        {
        }
        /// <summary>
        /// 自分を複製する.
        /// </summary>
        public Menu Clone()
        {
            return (Menu)MemberwiseClone();
        }
    }


    public enum FinishDestination
    {
        DEFAULT = 0,
        HOME,
        SELECT,
        STORY_SELECT,
        EXTRA_SELECT,
    }

    public class Finish : IMessage
    {
        /// <summary>
        /// A new Finish holds DEFAULT until set.
        /// </summary>
        public FinishDestination Destination;
        public Finish()
        {
        }
    }


    public enum StoryJumpType
    {
        DEFAULT = 0,
        SELECTOR,
        END
    }


    public class Jump : IMessage
    {
        /// <summary>
        /// A new Jump holds DEFAULT until set.
        /// </summary>
        public StoryJumpType Destination;
        public Jump()
        {
        }
    }
}
