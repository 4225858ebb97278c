/*
 * Builds CodeDOM declarations and calls that mirror reflected members, so generated code can
 * declare a method or property of the same shape and forward it to another object. CodeMethod,
 * CodeProperty and CodeParam turn MethodInfo, PropertyInfo and ParameterInfo into declarations.
 * CodeTypeName renders types as C#-style generic names for CodeTypeReference. MethodExpression and
 * CallMethod build an invocation that passes each parameter under the name CodeParam declared for
 * it.
 */
using System;
using System.CodeDom;
using System.Reflection;

namespace Beldevo.Reflection.CodeDom
{
    public static class CodeDomHelper
    {
        /// <summary>
        /// Indexer parameters are copied through CodeParam, and the caller fills the accessor
        /// bodies through the two callbacks. The callbacks run only for accessors returned by
        /// GetGetMethod and GetSetMethod, which return public accessors only. A property with a
        /// private setter therefore gets no setMethod call.
        /// </summary>
        public static CodeMemberProperty CodeProperty(this PropertyInfo info,Action<MethodInfo,CodeMemberProperty>getMethod
            ,Action<MethodInfo,CodeMemberProperty>setMethod)
        {
            CodeMemberProperty result = new CodeMemberProperty();

            // The type goes through CodeTypeName, so an open type such as List<T> is written with
            // its parameter name.
            result.Type = new CodeTypeReference(info.PropertyType.CodeTypeName());

            result.Attributes = MemberAttributes.Final;

            ParameterInfo[] args = info.GetIndexParameters();

            if (args.Length > 0)
            {
                foreach (ParameterInfo param in args)
                {
                    result.Parameters.Add(param.CodeParam());
                }

                result.Name = info.Name;
                result.Attributes |= MemberAttributes.Public;
            }
            else
            {
                result.Name = info.Name;
                result.Attributes |= MemberAttributes.Public;
            }

            MethodInfo getInfo = info.GetGetMethod();
            MethodInfo setInfo = info.GetSetMethod();

            if (getInfo != null)
            {
                getMethod(getInfo,result);
            }

            if (setInfo != null)
            {
                setMethod(setInfo,result);
            }

            return result;
        }

        public static CodeExpression PropRef(this CodeExpression target, string propName)
        {
            return new CodePropertyReferenceExpression(target, propName);
        }

        public static CodeMemberMethod CodeMethod(this MethodInfo mi)
        {
            CodeMemberMethod result = new CodeMemberMethod();
            // Every generated method is final. Public is added only when the source method is
            // public.
            MemberAttributes attribs = MemberAttributes.Final;

            result.Name = mi.Name;
            result.ReturnType = new CodeTypeReference(mi.ReturnType.CodeTypeName());            

            if (mi.IsPublic)
                attribs |= MemberAttributes.Public;

            result.Attributes = attribs;

            ParameterInfo[] param = mi.GetParameters();

            foreach (ParameterInfo fi in param)
            {
                result.Parameters.Add(fi.CodeParam());
            }

            // Only open generic parameters become type parameters. For a closed generic method,
            // the arguments are concrete types and are skipped.
            foreach (Type typeArg in mi.GetGenericArguments())
            {
                if (typeArg.IsGenericParameter)
                {
                    CodeTypeParameter pp = new CodeTypeParameter(typeArg.Name);
                    // The new() flag maps to HasConstructorConstraint, and each type constraint is
                    // added by its CodeTypeName.
                    if ((typeArg.GenericParameterAttributes & 
                        GenericParameterAttributes.DefaultConstructorConstraint)!= 0)
                    {
                        pp.HasConstructorConstraint = true;
                    }
                    foreach (Type cstr in typeArg.GetGenericParameterConstraints())
                    {
                        pp.Constraints.Add(cstr.CodeTypeName());
                    }
                    result.TypeParameters.Add(pp);
                }
            }

            return result;
        }

        public static CodeParameterDeclarationExpression CodeParam(this ParameterInfo e)
        {
            CodeParameterDeclarationExpression x = new CodeParameterDeclarationExpression(e.ParameterType, e.Name);

            // Open generic parameter types are switched to the string form from CodeTypeName, such
            // as List<T>.
            if (e.ParameterType.ContainsGenericParameters)
            {
                x.Type = new CodeTypeReference(e.ParameterType.CodeTypeName());
            }

            // For "out int x" the reflected type is Int32& with IsByRef set, so the direction
            // becomes Out and the declared type is the element type Int32. A ref parameter differs
            // only in IsOut being false.
            if (e.ParameterType.IsByRef)
            {
                if (e.IsOut)
                {
                    x.Direction = FieldDirection.Out;
                }
                else
                {
                    x.Direction = FieldDirection.Ref;
                }

                x.Type = new CodeTypeReference(e.ParameterType.GetElementType());
            }
            else
            {
                x.Direction = FieldDirection.In;
            }

            return x;
        }

        public static CodeExpression ParamRef(this ParameterInfo p)
        {
            CodeArgumentReferenceExpression target = new CodeArgumentReferenceExpression(p.Name);

            // Wrapping the argument keeps the out or ref keyword at call sites, matching the
            // direction CodeParam declared.
            if (p.ParameterType.IsByRef)
            {
                if (p.IsOut)
                {
                    return new CodeDirectionExpression(FieldDirection.Out,target);
                }
                return new CodeDirectionExpression(FieldDirection.Ref,target);
            }
            return target;
        }

        /// <summary>
        /// Example: Dictionary&lt;string, List&lt;T&gt;&gt; has the definition FullName
        /// "System.Collections.Generic.Dictionary`2", which is cut at the backtick. Each argument
        /// is then rendered recursively, giving
        /// "System.Collections.Generic.Dictionary&lt;System.String,
        /// System.Collections.Generic.List&lt;T&gt;&gt;".
        /// </summary>
        public static string CodeTypeName(this Type type)
        {
            if(type.IsGenericParameter)
            {
                return type.Name;
            }

            // Only arrays involving open parameters are rebuilt, as the element name plus "[]".
            // Closed arrays fall through to FullName, e.g. "System.Int32[]".
            if(type.IsArray && type.ContainsGenericParameters)
            {
                return type.GetElementType().CodeTypeName() + "[]";
            }

            if(!type.IsGenericType)
            {
                return type.FullName;
            }

            string result = type.GetGenericTypeDefinition().FullName;
            Type[] args = type.GetGenericArguments();
            // Marks the first argument so that ", " goes only between arguments.
            bool head_flags = true;

            result = result.Substring(0, result.IndexOf('`'));
            result += '<';

            foreach (Type arg in args)
            {
                if (head_flags)
                {
                    head_flags = false;
                }
                else
                {
                    result += ", ";
                }
                result += arg.CodeTypeName();
            }

            return result + '>';
        }

        public static CodeMethodInvokeExpression MethodExpression(this CodeExpression target, MethodInfo mi)
        {
            ParameterInfo[] param = mi.GetParameters();
            // Arguments refer to parameters by name, so the enclosing generated method must
            // declare parameters with the same names, as CodeMethod does.
            CodeMethodInvokeExpression invoke = new CodeMethodInvokeExpression(target, mi.Name);

            for (int i = 0; i < param.Length; i++)
            {
                invoke.Parameters.Add(param[i].ParamRef());
            }

            return invoke;
        }

        public static CodeStatement CallMethod(this CodeExpression target, MethodInfo mi)
        {
            CodeMethodInvokeExpression invoke = target.MethodExpression(mi);

            // Non-void calls are wrapped in a return statement so a forwarding body passes the
            // result back.
            if (mi.ReturnType != typeof(void))
            {
                return new CodeMethodReturnStatement(invoke);
            }

            return new CodeExpressionStatement(invoke);
        }
    }
}
