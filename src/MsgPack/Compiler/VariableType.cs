/*
 * Two-value enum that marks a variable as either Local or Arg.
 */
namespace MsgPack.Compiler
{
	public enum VariableType
	{
		Local,
		Arg
	}
}
