// The CAD host's part and no more, for trying the plug-in on the stand-in API: it opens one
// in-memory drawing, loads the EGSolar plug-in through its IExtensionApplication and runs the
// commands read from standard input: the plug-in's commands, and the host's own REGION (points
// until an empty line), SAVE and QUIT. A command that fails prints its exception.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bricscad.ApplicationServices;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

namespace EGSolarHost
{
    public static class Program
    {
        public static void Main()
        {
            Document doc = Application.DocumentManager.Add("Drawing1.dwg");
            Application.DocumentManager.MdiActiveDocument = doc;
            Type pluginType = Assembly.Load("EGSolarCad").GetCustomAttribute<ExtensionApplicationAttribute>().Type;
            var plugin = (IExtensionApplication)Activator.CreateInstance(pluginType);
            plugin.Initialize();
            Dictionary<string, MethodInfo> commands = pluginType.GetMethods()
                .Where(m => m.GetCustomAttribute<CommandMethodAttribute>() != null)
                .ToDictionary(m => m.GetCustomAttribute<CommandMethodAttribute>().GlobalName);

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim().ToUpperInvariant() != "QUIT")
            {
                string name = line.Trim().ToUpperInvariant();
                if (name.Length == 0)
                {
                    continue;
                }
                Console.WriteLine("\nCommand: " + name);
                try
                {
                    if (name == "REGION")
                    {
                        Console.WriteLine("Region " + AddRegion(doc) + " added");
                    }
                    else if (name == "SAVE")
                    {
                        doc.Database.SaveAs("Drawing1.dwg");
                        Console.WriteLine("Saved");
                    }
                    else if (commands.ContainsKey(name))
                    {
                        commands[name].Invoke(plugin, null);
                    }
                    else
                    {
                        Console.WriteLine("Unknown command: " + name);
                    }
                }
                catch (System.Exception e)
                {
                    Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
                }
            }
            plugin.Terminate();
        }

        /// <summary>
        /// A region in model space through the points read one a line (x,y,z) until an empty line.
        /// </summary>
        private static Handle AddRegion(Document doc)
        {
            var points = new List<Point3d>();
            string line;
            while (!string.IsNullOrWhiteSpace(line = Console.ReadLine()))
            {
                double[] xyz = line.Split(',').Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                points.Add(new Point3d(xyz[0], xyz[1], xyz.Length > 2 ? xyz[2] : 0));
            }
            var region = (Region)Region.CreateFromCurves(new DBObjectCollection { new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(points.ToArray()), true) })[0];
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                var modelSpace = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                modelSpace.AppendEntity(region);
                tr.AddNewlyCreatedDBObject(region, true);
                tr.Commit();
            }
            return region.Handle;
        }
    }
}
