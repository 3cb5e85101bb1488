using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web;
using TELVIRIX.Server.Domain;

namespace TELVIRIX.Server
{
	/// <summary>
	/// Finds the modules of the sync service: the IServerModule implementations in the assemblies of the site's bin folder.
	/// </summary>
	public static class ModuleManager
	{
		/// <summary>
		/// Scans every .dll in the bin folder on each call with no caching, so each GetModule or
		/// ListModules call reflects over them again.
		/// </summary>
		private static List<Type> FindModuleTypes()
		{
			// Falls back to the app domain's base folder when no ASP.NET bin folder is known.
			string bin = HttpRuntime.BinDirectory ?? AppDomain.CurrentDomain.BaseDirectory;
			List<Type> types = new List<Type>();
			foreach (string file in Directory.GetFiles(bin, "*.dll"))
			{
				Type[] found;
				try
				{
					found = Assembly.LoadFrom(file).GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					// Some types failed to load. The ones that did load are still searched; the
					// failed ones are null in e.Types and are skipped below.
					found = e.Types;
				}
				catch (BadImageFormatException)
				{
					// Files that are not .NET assemblies are skipped.
					continue;
				}
				foreach (Type type in found)
				{
					// Only concrete implementations are kept, and Contains drops a type already
					// found.
					if (type != null && typeof(IServerModule).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !types.Contains(type))
						types.Add(type);
				}
			}
			return types;
		}

		/// <summary>
		/// A new instance of the module with this name (and version, when given); null when there is none.
		/// </summary>
		public static IServerModule GetModule(TELVIRIXModuleInfo moduleInfo)
		{
			if (moduleInfo == null)
				return null;
			foreach (Type type in FindModuleTypes())
			{
				// Each candidate is created just to read its name. Every module therefore needs a
				// public parameterless constructor, and that constructor runs even for modules
				// that do not match.
				IServerModule module = (IServerModule)Activator.CreateInstance(type);
				// The name match ignores case, and the version must match as exact text. The first
				// matching type in scan order wins.
				if (String.Compare(module.ModuleName, moduleInfo.Name, true) == 0 &&
					(String.IsNullOrEmpty(moduleInfo.VersionInfo) || module.VersionInfo.ToString() == moduleInfo.VersionInfo))
					return module;
			}
			return null;
		}

		/// <summary>
		/// Creates one instance of every module found in order to read its name and version.
		/// </summary>
		public static TELVIRIXModuleInfo[] ListModules()
		{
			List<TELVIRIXModuleInfo> modules = new List<TELVIRIXModuleInfo>();
			foreach (Type type in FindModuleTypes())
			{
				IServerModule module = (IServerModule)Activator.CreateInstance(type);
				modules.Add(new TELVIRIXModuleInfo { Name = module.ModuleName, VersionInfo = module.VersionInfo.ToString() });
			}
			return modules.ToArray();
		}
	}
}
