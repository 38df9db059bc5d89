/*
 * Empty attribute with no members; it only marks whatever it is applied to.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AtlasField : Attribute { }
