// Stand-in for the Windows shell's COM interop (Shell32), which Settings.cs names in a using
// directive. No registry serves it and there is no COM here; no member of it is called, so this
// file only declares the namespace.
namespace Shell32
{
}
