/*
 * Defines a MonoBehaviour with no fields, methods or behaviour, usable only as an attachable
 * marker.
 */
using UnityEngine;
using DG.Tweening;
using Assets.zScripts.RenderLinePro;
using Assets.zScripts.Utils;
using Assets.zScripts;

public class LineRenderProTest : MonoBehaviour
{

}
