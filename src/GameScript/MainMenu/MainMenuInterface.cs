/*
 * Declares an empty main menu MonoBehaviour component with no members.
 */
using GameCode.Common;
using Together;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.MainMenu
{
	public class MainMenuInterface : MonoBehaviour
	{
	}
}
