/*
 * Parsed values live in a string-keyed hashtable that a subclass fills and the base class reads
 * back. A COM-visible wrapper reads a class GUID from the local-machine registry, creates that
 * rule through an in-process COM host and forwards every call to it. Without the registry value
 * the wrapper holds no rule, so Parse does nothing and the getters return null.
 */
using System;
using Microsoft.Win32;
using Beldevo.Interop;

namespace SolvoVio.Naming
{
     public abstract class NamingRuleBase : INamingRule
     {
         /// <summary>
         /// Subclasses fill this in Parse; the Hashtable indexer returns null for an absent key
         /// instead of throwing.
         /// </summary>
         protected System.Collections.IDictionary dict = new System.Collections.Hashtable();

         public abstract void Parse(string data);

         public virtual string GetString(string key)
         {
             // A stored value that is not a string reads as null through the as cast.
             object obj = dict[key];
             if( obj != null )
                 return obj as string;
             else
                 return null;
         }

         public virtual object GetObject(string key)
         {
             return dict[key];
         }

         public virtual object[] GetValues(string[] keys)
         {
            // One slot per key, in the same order; absent keys leave null there, so keys {"a","x"}
            // with only "a" stored give {value, null}.
            object[] retobj = new object[ keys.Length];
            for (int i = 0 ; i < keys.Length; i++)
                retobj[i] = dict[keys[i]];
            return retobj;
         }
     }
       
    [System.Runtime.InteropServices.GuidAttribute("7432AF66-A678-4f7b-BABB-366720169BB9")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(
        System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class NamingRuleSpi : INamingRule
    {
        private NamingRuleBase rule = null;

        public NamingRuleSpi()
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Beldevo\Elecroc");
            // A missing key or value leaves rule null.
            object regobj = regKey != null ? regKey.GetValue( "NamingRule") : null;
            if (regobj != null)
            {
                IComHost comHost = new InProcHostClass();
                string guidnaming = regobj as string;
                // The Guid constructor throws on a value that is not a GUID string, and the cast
                // throws if the created object is not a NamingRuleBase.
                rule = (NamingRuleBase)comHost.CreateCOM( new Guid( guidnaming), 1);
            }
        }
        
        public void Parse(string data)
        {
            if (rule != null)
                rule.Parse(data);
        }       

        public  string GetString(string key)
        {
            if (rule != null)
                return rule.GetString(key);
            else
                return null;
        }        

        public object GetObject(string key)
        {
            if (rule != null)
                return rule.GetObject(key);
            else
                return null;
        }        

        public object[] GetValues(string[] keys)
        {
            // Returns null rather than an array of nulls when no rule was loaded.
            if (rule != null)
                return rule.GetValues(keys);
            else
                return null;
        }
    }

    [System.Runtime.InteropServices.GuidAttribute("1C75F63A-8B51-4424-9B98-20DB307B9D8B")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(
        System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface INamingRule
    {
        void Parse(string data);

        string GetString(string key);        

        object GetObject( string key);

        object[] GetValues( string[] keys);
    }    
}
