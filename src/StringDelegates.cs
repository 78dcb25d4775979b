/*
 * Delegate types for callbacks that take one string, bool or int, or no argument.
 */
namespace MelvoRix
{
    // Delegates
    public delegate void DelegateStringParameter(string strParam);
    public delegate void DelegateVoidParameter();
    public delegate void DelegateBoolParameter(bool bParam);
    public delegate void DelegateIntParameter(int iParam);
}
