/*
 * Base for one jig step. ERXDrawJig calls Start when entering the step and Stop when leaving it,
 * and forwards WorldDraw and Sampler while it is current.
 */
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using Teigha.GraphicsInterface;

namespace ERXBase
{
  public abstract class ERXJigStepBase
  {
    protected ERXJigStepBase(ERXJigData ejd)
    {
      this.JigData = ejd;
    }

    protected ERXJigData JigData { get; private set; }

    public abstract void Start();

    public abstract void Stop();

    public abstract bool WorldDraw(WorldDraw draw);

    public abstract SamplerStatus Sampler(JigPrompts prompts);
  }
}
