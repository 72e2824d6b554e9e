/*
 * Empty base for data handed to jig steps through their constructor.
 */
namespace ERXBase
{
  public abstract class ERXJigData
  {
  }
}
