// Stand-in for the Unity engine, which the game runs in and which is not rebuilt here.
// The save data files only say `using UnityEngine;` and use nothing from it, so the
// namespace alone is declared.
namespace UnityEngine
{
}
