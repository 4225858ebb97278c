/*
 * Creates the shared int-keyed registry of JdfWrapper instances and registers it in the hub, where
 * each wrapper's ExtMain looks it up.
 */
using System;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Jdf {
    [ElecrocExtension]
    class JDFWrapperFinder {
        static void ExtMain(Collections.IKeyedFactory<Type, object> hub) {
            hub.Register<Collections.IKeyedPackager<int, JdfWrapper>>(new Collections.KeyedPackager<int, JdfWrapper>());
        }
    }
}
