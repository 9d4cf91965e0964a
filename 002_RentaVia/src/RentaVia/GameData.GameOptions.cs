using UnityEngine;
using System;

namespace RentaVia
{
    #region [-Game Options-]
    public partial class GameData
    {
        [Serializable]
        #region [-GameOptions-]
        public class GameOptions
        {
            #region [-Constructor-]
            public GameOptions()
            {
            }
            #endregion

            #region [-Data-]
            public Int32 GraphicQuality;
            public bool AudioEnabled;
            public float AudioVolume;
            public bool MusicEnabled;
            public float MusicVolume;
            public Int32 Resolution;
            /// <summary>
            /// Zero, false and 0f are not saved, so after loading such a field holds its
            /// initializer here. For example, a ShowTutorials saved as false reads back as true.
            /// </summary>
            public bool ShowTutorials = true;
            public bool UseGamecenter;
            public Int32 Difficulty;
            public bool RandomizeTraps = false;
            public Int32 OpacityGUI = 100;                  ///< GUI's transparency/opacity.
            public bool HideTopGUI = false;                 ///< Boolean that determines if the top buttons are visible.
            public Int32 FPS = 0;                           ///< Frames per second (FPS).
            public Int32 Language = 0;                      ///< Language of the GUI.
            #endregion
        };
        #endregion
    }
    #endregion
}
