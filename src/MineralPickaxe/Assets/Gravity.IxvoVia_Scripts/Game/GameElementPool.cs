/*
 * Declares an empty component type with no fields, methods or behavior of its own.
 */
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Generator.Modules;
using FluffyUnderware.DevTools;
using FluffyUnderware.DevTools.Extensions;
using RootMotion;
using UnityEngine;

public class GameElementPool : MonoBehaviour
{

}
