/*
 * A serializable holder of variables that a component shows in the inspector; it holds none of its
 * own yet, and nothing reads it at run time.
 */
using System;

namespace QuickUtils
{
    [Serializable]
    public class QuickVarContainer
    {
    }
}
