#region Using directives

using System;
using Beldevo.Contexting;

#endregion

namespace Beldevo.PlatformServices.Persist
{
    // Loadable Content Proxy Interface
    //
    // Function:
    // 1. To give the way of Loading Content of Persist Object
    // 2. Offer Non-Content-Load enability under no-Red-Persist Mode. This
    // mechanism should be supported otherwise you cannot safely query a collection
    // with Persist element at all, it could it be the WorkSet, Instance, or any container.
    //
    // Notice:
    // 1. Mutex is mandiatory for workload requests the global resource issues.
    // 2. The strategy is removed from the Persist Object Management Servant
    // 3. REDPERSIST uses the semaphore to restrict loading operation in muti-processing mode.
    // while MT-mode is free scheduling.
    public interface IPersistProxy
    {
        // No-Content-Load
        object NoContentLoad();

        /// <summary>
        /// Reads content from s with f; NoContentLoad serves callers that must not read content.
        /// </summary>
        object Load(System.IO.Stream s, 
            System.Runtime.Serialization.IFormatter f);
    }
}
