/*
 * Two method marker attributes with no members; UpdatingAttribute derives from
 * WatchUpdateAttribute, so a lookup for the base type matches it too.
 */
using System;

namespace Beldevo
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]    
    public class WatchUpdateAttribute: Attribute
    {
    }
    
    [Serializable]
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public class UpdatingAttribute: WatchUpdateAttribute
    {
        
    }
}
