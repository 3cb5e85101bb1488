/*
 * Loads an assembly from a folder and calls one method in it by reflection. The three-argument
 * constructor does all the setup: it splits a dotted path into assembly file, type and method
 * names, turns comma-separated type names and values into typed arrays, and loads the assembly at
 * once. After that, InvokeMethod looks up the method by name and parameter types and calls it.
 * With the default constructor, the properties must be set first, and InvokeMethod loads the
 * assembly lazily.
 */
using System;
using System.Reflection;
using System.IO;

namespace Rentara.Infrastructure
{
    // Use Reflection to run a method in an assembly	
    public class Reflector 		{
		private Assembly	m_assembly = null;
		private Type		m_assemblyType = null;
		private string		m_fullPathMethodName = string.Empty;
		private string		m_assemblyName = string.Empty;
		private string		m_assemblyPath = string.Empty;
		private string		m_typeName = string.Empty;
		private string		m_methodName = string.Empty;
		private string		m_parameterTypeNames = string.Empty;
		private Type[]		m_parameterTypes = null;
		private string		m_parameterValueStr = string.Empty;
		private object[]	m_parameterValues = null;

		public string FullPathMethodName 
		{
			get	{ return m_fullPathMethodName; }
			set { m_fullPathMethodName = value; }
		}

		public string AssemblyName 
		{
			get	{ return m_assemblyName; }
			set { m_assemblyName = value; }
		}

		public string AssemblyPath
		{
			get { return m_assemblyPath; }
			set { m_assemblyPath = value; }
		}

		public string TypeName
		{
			get { return m_typeName; }
			set { m_typeName = value; }
		}

		public string MethodName
		{
			get {return m_methodName; }
			set { m_methodName = value; }
		}

		public string ParameterTypeNames 
		{
			get	{ return m_parameterTypeNames; }
			set { m_parameterTypeNames = value; }
		}

		public Type[] ParameterTypes 
		{
			get	{ return m_parameterTypes; }
			set { m_parameterTypes = value; }
		}

		public string ParameterValueStr 
		{
			get	{ return m_parameterValueStr; }
			set { m_parameterValueStr = value; }
		}

		public object[] ParameterValues 
		{
			get	{ return m_parameterValues; }
			set { m_parameterValues = value; }
		}

		public Reflector()
		{
		}

		// Full Path Method - System.AssemblyName.S.AssemblyName.S.TypeName.S.MethodName.S
		public Reflector(string fullPathMethod, string paramTypes, string paramValues)
		{
			// Parse Universal Path to get AssemblyName, AssemblyPath, TypeName and MethodName
			string[] aryFullPath = fullPathMethod.Split('.');

			// The trailing separator matters because LoadAssembly joins path and file name with no
			// separator of its own.
			AssemblyPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin") + Path.DirectorySeparatorChar;

			// !!Note!!  AssemblyName.AssemblyName.TypeName.MethodName 
			int s = 0;
			// Build up the dotted assembly name
			for (s = 0; s < aryFullPath.Length - 2; s++)
			{
				// Don't want the leading dot
				if (s > 0)
					AssemblyName += ".";
				// Build it
				AssemblyName += aryFullPath[s];
			}
			// Grab 2nd to the last item as the Type Name and increment the counter in one step
			TypeName = AssemblyName + "." + aryFullPath[s++];
			// For example, "A.B.Cls.Run" splits into four parts. The loop builds "A.B", the type
			// becomes "A.B.Cls", the file becomes "A.B.dll" and the method "Run". The type name
			// therefore always starts with the assembly name.
			AssemblyName += ".dll";
			// Grab last item as method name
			MethodName = aryFullPath[s];

			ParameterTypeNames = paramTypes;
			ParameterValueStr = paramValues;

			// This must run before LoadAssembly. If a value fails to convert, the constructor
			// throws before any assembly is loaded.
			SetParameterArrays();

			LoadAssembly();
		}

		private void LoadAssembly()
		{
			// This is plain concatenation, so a path passed to LoadAssembly(path, name) must
			// already end with a separator.
			m_assembly = Assembly.LoadFrom(string.Format("{0}{1}", AssemblyPath, AssemblyName));
			if (TypeName != null && TypeName != string.Empty)
				m_assemblyType = m_assembly.GetType(TypeName);
			else
				m_assemblyType = m_assembly.GetType();
		}

		private void LoadAssembly(string assemblyPath)
		{
			AssemblyPath = assemblyPath;
			LoadAssembly();
		}

		public Assembly LoadAssembly(string assemblyPath, string assemblyName)
		{
			AssemblyPath = assemblyPath;
			AssemblyName = assemblyName;

			LoadAssembly();
			return m_assembly;
		}

		public object InvokeMethod()
		{
			// This load only happens when no assembly is loaded yet and an AssemblyName was set
			// through the property.
			if(m_assembly == null && AssemblyName != null && AssemblyName != string.Empty)
				LoadAssembly();

			if (MethodName != null && MethodName != string.Empty)
			{
				MethodInfo method = m_assemblyType.GetMethod(MethodName, ParameterTypes);
				return method.Invoke(m_assembly, ParameterValues);
			}
			else
				return null;
		}

		private void SetParameterArrays()
		{
			if (ParameterTypeNames != null && ParameterTypeNames != string.Empty)
			{
				String[] arParmTypes = ParameterTypeNames.Split(',');
				// Values are split on commas, so no single value can itself contain a comma.
				object[] arParmValues = ParameterValueStr.Split(',');
					
				ParameterValues = new object[arParmValues.Length];
				ParameterTypes = new Type[arParmTypes.Length];

				int i = 0;
				try
				{
					// The number of types must equal the number of values. A mismatch throws, and
					// the catch below handles it.
					if (arParmTypes.Length != arParmValues.Length)
						throw new ArgumentException();

					foreach (string t in arParmTypes)
					{
						{
							ParameterTypes[i] = Type.GetType(t);
							// For example, types "System.Int32,System.String" with values "5,abc"
							// give ParameterValues [5, "abc"].
							ParameterValues[i] = Convert.ChangeType(arParmValues[i], ParameterTypes[i]);
							i++;
						}
					}
				}
				catch
				{
					// Both arrays are reset to empty before rethrowing, so no half-filled arrays
					// are left behind.
					ParameterTypes = new Type[0];
					ParameterValues = new object[0];
					throw;
				}
			}
			else
			{
				// With no type names, GetMethod looks for an overload that takes no parameters.
				ParameterTypes = new Type[0];
				ParameterValues = new object[0];
			}
		}
	} // public class Reflector
}
