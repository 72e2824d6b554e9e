// Stand-in for the CAD host's .NET API (BricsCAD, Bricscad.EditorInput): the command-line editor,
// prompts, selections and jigs. Not the real thing: each prompt writes its message to standard
// output and reads its answer from the next line of standard input (Console.In):
//   point      x,y,z or x,y (invariant culture)
//   entity     its handle in hex, as printed; a nested pick enters block references down to the
//              first entity of each block
//   selection  handles separated by spaces; HANDLE:N picks face N of a box solid
//              (1 -X, 2 +X, 3 -Y, 4 +Y, 5 -Z, 6 +Z of the box before its transform)
// An empty line is Enter (PromptStatus.None), the end of input is Cancel, anything else Error.
// Drag runs the jig's Sampler, whose point prompt reads the next line, then its WorldDraw.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bricscad.ApplicationServices;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsInterface;

namespace Bricscad.EditorInput
{
    public enum PromptStatus { None, OK, Cancel, Error }

    public enum SamplerStatus { OK, NoChange, Cancel }

    [Flags]
    public enum UserInputControls { Accept3dCoordinates = 1, NullResponseAccepted = 2, AcceptMouseUpAsPoint = 4 }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status) { Status = status; }
        public PromptStatus Status { get; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value) : base(status) { Value = value; }
        public Point3d Value { get; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, ObjectId id) : base(status) { ObjectId = id; }
        public ObjectId ObjectId { get; }
    }

    public class PromptNestedEntityResult : PromptEntityResult
    {
        private readonly ObjectId[] m_containers;
        internal PromptNestedEntityResult(PromptStatus status, ObjectId id, ObjectId[] containers) : base(status, id) { m_containers = containers; }

        /// <summary>
        /// The block references around the picked entity, innermost first.
        /// </summary>
        public ObjectId[] GetContainers() => m_containers;
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
        public bool SingleOnly { get; set; }
        public bool SinglePickInSpace { get; set; }
        public bool AllowSubSelections { get; set; }
    }

    public class PromptSelectionResult : PromptResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) : base(status) { Value = value; }
        public SelectionSet Value { get; }
    }

    public class SelectionSet
    {
        private readonly List<SelectedObject> m_objects;
        internal SelectionSet(List<SelectedObject> objects) { m_objects = objects; }
        public SelectedObject this[int index] => m_objects[index];
    }

    public class SelectedObject
    {
        private readonly SelectedSubObject[] m_subentities;
        internal SelectedObject(ObjectId id, SelectedSubObject[] subentities) { ObjectId = id; m_subentities = subentities; }
        public ObjectId ObjectId { get; }

        /// <summary>
        /// Null when the whole entity was picked.
        /// </summary>
        public SelectedSubObject[] GetSubentities() => m_subentities;
    }

    public class SelectedSubObject
    {
        internal SelectedSubObject(FullSubentityPath path) { FullSubentityPath = path; }
        public FullSubentityPath FullSubentityPath { get; }
    }

    public abstract class Jig
    {
        protected internal abstract SamplerStatus Sampler(JigPrompts prompts);
    }

    public abstract class DrawJig : Jig
    {
        protected internal abstract bool WorldDraw(WorldDraw draw);
    }

    public class JigPromptPointOptions
    {
        public JigPromptPointOptions(string message) { Message = message; }
        public string Message { get; }
        public bool UseBasePoint { get; set; }
        public UserInputControls UserInputControls { get; set; }
    }

    public class JigPrompts
    {
        private readonly Editor m_editor;
        internal JigPrompts(Editor editor) { m_editor = editor; }
        internal PromptStatus LastStatus { get; private set; } = PromptStatus.None;

        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            PromptPointResult result = m_editor.GetPoint(options.Message);
            LastStatus = result.Status;
            return result;
        }
    }

    public class Editor
    {
        private readonly Document m_doc;
        internal Editor(Document doc) { m_doc = doc; }

        public void WriteMessage(string message) => Console.Out.Write(message);

        public ViewTableRecord GetCurrentView() => new ViewTableRecord();

        /// <summary>
        /// The host hides the window and gives the drawing back until this is disposed; the
        /// stand-in has no window to hide.
        /// </summary>
        public IDisposable StartUserInteraction(System.Windows.Window window) => new UserInteraction();

        private sealed class UserInteraction : IDisposable
        {
            public void Dispose() { }
        }

        public PromptPointResult GetPoint(string message)
        {
            string answer = ReadAnswer(message);
            double[] c = answer == null ? null : answer.Split(',').Select(s => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : double.NaN).ToArray();
            PromptStatus status = StatusOf(answer, c != null && (c.Length == 2 || c.Length == 3) && !c.Any(double.IsNaN));
            return new PromptPointResult(status, status == PromptStatus.OK ? new Point3d(c[0], c[1], c.Length == 3 ? c[2] : 0) : Point3d.Origin);
        }

        public PromptEntityResult GetEntity(string message)
        {
            string answer = ReadAnswer(message);
            ObjectId id = ToObjectId(answer);
            return new PromptEntityResult(StatusOf(answer, !id.IsNull), id);
        }

        public PromptNestedEntityResult GetNestedEntity(string message)
        {
            string answer = ReadAnswer(message);
            ObjectId id = ToObjectId(answer);
            List<ObjectId> containers = new List<ObjectId>();
            BlockReference reference;
            while ((reference = id.IsNull ? null : id.Object as BlockReference) != null)
            {
                containers.Insert(0, id);
                id = ((BlockTableRecord)reference.BlockTableRecord.Object).FirstOrDefault();
            }
            return new PromptNestedEntityResult(StatusOf(answer, !id.IsNull), id, containers.ToArray());
        }

        public PromptSelectionResult GetSelection(PromptSelectionOptions options)
        {
            string answer = ReadAnswer(options.MessageForAdding);
            List<SelectedObject> picked = new List<SelectedObject>();
            foreach (string token in (answer ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Take(options.SingleOnly ? 1 : int.MaxValue))
            {
                string[] parts = token.Split(':');
                ObjectId id = ToObjectId(parts[0]);
                int face = 0;
                if (parts.Length > 1)
                    int.TryParse(parts[1], out face);
                picked.Add(id.IsNull ? null : new SelectedObject(id, face == 0 ? null : new[] {
                    new SelectedSubObject(new FullSubentityPath(new[] { id }, new SubentityId(SubentityType.Face, face))) }));
            }
            PromptStatus status = StatusOf(answer, picked.Any() && !picked.Contains(null));
            return new PromptSelectionResult(status, status == PromptStatus.OK ? new SelectionSet(picked) : null);
        }

        /// <summary>
        /// The status is the point prompt's, or Cancel when the sampler cancels; WorldDraw runs
        /// unless the sampler cancelled.
        /// </summary>
        public PromptResult Drag(Jig jig)
        {
            JigPrompts prompts = new JigPrompts(this);
            if (jig.Sampler(prompts) == SamplerStatus.Cancel)
                return new PromptResult(PromptStatus.Cancel);
            (jig as DrawJig)?.WorldDraw(new WorldDraw());
            return new PromptResult(prompts.LastStatus);
        }

        private static string ReadAnswer(string message)
        {
            Console.Out.Write(message);
            return Console.In.ReadLine()?.Trim();
        }

        private static PromptStatus StatusOf(string answer, bool valid)
        {
            if (answer == null)
                return PromptStatus.Cancel;
            if (answer.Length == 0)
                return PromptStatus.None;
            return valid ? PromptStatus.OK : PromptStatus.Error;
        }

        /// <summary>
        /// ObjectId.Null unless the answer is the handle of an object not erased.
        /// </summary>
        private ObjectId ToObjectId(string answer)
        {
            long handle;
            ObjectId id = long.TryParse(answer, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out handle) ? m_doc.Database.GetObjectId(handle) : ObjectId.Null;
            return id.IsErased ? ObjectId.Null : id;
        }
    }
}
