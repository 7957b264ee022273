/*
 * Lists target platforms with explicit values from zero to eight, so stored numbers keep their
 * meaning if members are moved.
 */
using System;
using System.Runtime.CompilerServices;

using UnityEngine.SocialPlatforms;

using UnityEngine;
using UnityEngine.Scripting;

namespace Crosstales.Common.Model.Enum
{
    /// <summary>Platform enum.</summary> 
    public enum Platform
    {
        Windows = 0,
        OSX = 1,
        Linux = 2,
        IOS = 3,
        Android = 4,
        WSA = 5,
        Web = 6,
        Unsupported = 7,
        MaryTTS = 8
    }

}
