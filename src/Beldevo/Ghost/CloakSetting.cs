/*
 * Assembly-level attribute holding an optional assembly name, which is null with the parameterless
 * constructor, and a RefGhostAsm flag that defaults to true.
 */
using System;

namespace Beldevo.Ghost 
{
	[Serializable]
	[AttributeUsage(AttributeTargets.Assembly,AllowMultiple=false,Inherited=false)]
	public class CloakAsmAttribute : Attribute
	{
		private string _asmName;
		private bool _refGhost = true;

		public CloakAsmAttribute():this(null){}

		public CloakAsmAttribute(string asmName)
		{
			_asmName = asmName;
		}

		public string AssemblyName
		{
			get { return _asmName;}
		}

		public bool RefGhostAsm
		{
			get { return _refGhost; }
			set { _refGhost = value; }
		}
	}
}
