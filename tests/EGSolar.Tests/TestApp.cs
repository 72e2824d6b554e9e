using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarteBex;
using RenleTra;

namespace EGSolar.Tests
{
    /// <summary>
    /// Answers the model's questions as a test tells it to and records what it was asked.
    /// </summary>
    public class FakeUserResponse : IEGUserResponse
    {
        public List<string> Messages = new List<string>();
        public UserResponseResult Answer = UserResponseResult.eNo;
        public string SavePath;

        public UserResponseResult GetYesNoCancelConfirmation(string message, string title) { Messages.Add(message); return Answer; }
        public UserResponseResult GetYesNoConfirmation(string message, string title) { Messages.Add(message); return Answer; }
        public UserResponseResult ShowErrorMessage(string message, string title) { Messages.Add(message); return UserResponseResult.eOk; }
        public UserResponseResult GetSaveConfirmation(ref string filepath)
        {
            Messages.Add("save");
            filepath = SavePath;
            return SavePath == null ? UserResponseResult.eCancel : UserResponseResult.eOk;
        }
    }

    /// <summary>
    /// Starts the model as the plug-in does, over a test library written to the libraries folder.
    /// </summary>
    public static class TestApp
    {
        public const string LibName = "TestPanels";
        public const string Mfg = "Test Solar";

        public static string LibraryCsv(string mfg) =>
            $"ManufacturerName,{mfg}\nCurrency,USD\nUOMLength,mm\nUOMWeight,kg\nUOMCapacity,kW\n" +
            "PanelName,Width,Height,Thickness,IncidentAngleRange,Capacity,Weight,PartNumber,Cost\n" +
            "P300,990,1650,32,10,0.3,18.5,AS-300,120\nP400,1000,1700,35,10,0.4,20,AS-400,150\n";

        public static FakeUserResponse Start(bool trial)
        {
            // No run reaches NREL: a closed local port answers at once.
            Environment.SetEnvironmentVariable("PVWATTS_URL", "http://127.0.0.1:9/v6.xml");
            Directory.CreateDirectory(EGEnvironment.LibrariesPath);
            File.WriteAllText(Path.Combine(EGEnvironment.LibrariesPath, LibName + ".csv"), LibraryCsv(Mfg));
            var app = GarteBexApp.Instance();
            var response = new FakeUserResponse();
            app.UserResponse = response;
            app.SetTrialMode(trial);
            app.InitializeLibraryManager();
            app.CreateNewDocument();
            app.TheDocument.SetPanelLibrary(Mfg, LibName);
            return response;
        }

        public static EGSPanelSpec Spec(string name) => GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.PanelSpecs.First(x => x.Name == name);

        /// <summary>
        /// An array of count panels of the named spec of the current library, with the given
        /// orientation; placing the panels asks for its energy.
        /// </summary>
        public static EGSPanelsArray AddArray(string specName, int count, double tiltDeg = 23.5, double azimuthDeg = 180)
        {
            var arr = new EGSPanelsArray();
            EGID id = Spec(specName).Id;
            arr.SetPanelSpecID(id);
            arr.SetTiltDeg(tiltDeg);
            arr.SetAzimuthDeg(azimuthDeg);
            var insts = new List<EGSPanelInstance>();
            for (int i = 0; i < count; i++)
            {
                insts.Add(new EGSPanelInstance(id, new MathNet.Spatial.Euclidean.Point3D(i * 1000, 0, 0),
                    MathNet.Spatial.Euclidean.UnitVector3D.XAxis, MathNet.Spatial.Euclidean.UnitVector3D.YAxis));
            }
            arr.SetPanelInstances(insts);
            GarteBexApp.Instance().TheDocument.AddPanelArray(arr);
            return arr;
        }
    }
}
