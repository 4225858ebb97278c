/*
 * Defines a fault type with no members, recognised by the receiver only by its type.
 */
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class BuckupFault : ServerFault
    {

    }
}
