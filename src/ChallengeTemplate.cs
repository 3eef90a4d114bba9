/*
 * Declares a MonoBehaviour component with no members of its own.
 */
using UnityEngine;
using MiniJSON;

public class ChallengeTemplate : MonoBehaviour
{
}
