/*
 * Enums and delegate types used across the namespace: micro kinds, result outcomes, and callbacks
 * taking one bool, int or string, or none.
 */
using System.IO.Ports;

namespace MelneRel
{
	public enum TYPE_MICRO {T32k, T64k};

	public enum TYPE_RESULT {PortError, TimeoutError, Interrupt, Error, Ok, Init_Ok};

	public delegate void DelegateBoolParameter(bool bParam);

	public delegate void DelegateIntParameter(int iParam);

	public delegate void DelegateStringParameter(string strParam);

	public delegate void DelegateVoidParameter();
}
