/*
 * Gives GameData the parameterless constructor that the serializer's Create helper needs.
 */
using UnityEngine;
using System;

namespace RentaVia
{
    [Serializable]
    public partial class GameData
    {
        #region [-Constructor-]
        public GameData()
        {
        }
        #endregion
    };
}
