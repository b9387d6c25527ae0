/*
 * Declares an empty Unity component with no fields or behaviour of its own.
 */
using Assets.zScripts;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DebugerStage : MonoBehaviour
{

}
