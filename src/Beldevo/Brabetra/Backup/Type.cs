/*
 * Registers a BackupTypes instance under IBackupTypes, which reports every type in this assembly
 * marked with BackupContractAttribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Beldevo.Collections;
using Beldevo.Brabetra.Backup;

namespace Beldevo.Brabetra.Backup
{
    [ElecrocExtension]
    class BackupTypes : IBackupTypes
    {
        private static void ExtMain(Beldevo.Collections.IKeyedFactory<Type, object> hub)
        {
            // The cast makes the static type passed to Register IBackupTypes instead of the
            // concrete class.
            hub.Register((IBackupTypes)new BackupTypes());
        }

        #region IBackupTypes Members

        public IEnumerable<Type> KnownTypes()
        {
            Assembly self = Assembly.GetExecutingAssembly();
            Assembly contract = self; // Elecroc.Contract (062) is built into this assembly
            var s1 = from o in self.GetTypes()
                            where Attribute.IsDefined(o, typeof(BackupContractAttribute))
                            select o;
            var s2 = from o in contract.GetTypes()
                     where Attribute.IsDefined(o, typeof(BackupContractAttribute))
                     select o;
            // Both queries scan the same assembly, and Union drops duplicates, so each marked type
            // comes back once.
            return s1.Union(s2);
        }

        #endregion
    }
}
