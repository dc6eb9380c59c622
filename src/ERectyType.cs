/*
 * Declares an enum with two values, FULL and HALF.
 */
using UnityEngine;


public enum ERectyType { FULL, HALF }
