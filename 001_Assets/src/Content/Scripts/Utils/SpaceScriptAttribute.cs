/*
 * Defines an attribute with no members, applicable to any target by default.
 */
using System;

public class SpaceScriptAttribute : Attribute
{

}
