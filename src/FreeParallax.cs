/*
 * Delegate type taking the parallax, an element, an amount, an object and its renderer.
 */
using UnityEngine;

public delegate void FreeParallaxElementRepositionLogicFunction(FreeParallax p, FreeParallaxElement element,float amount, GameObject obj, Renderer r);
