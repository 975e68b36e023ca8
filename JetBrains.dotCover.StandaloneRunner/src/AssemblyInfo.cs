using System.Reflection;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

[assembly: NotNullByDefault]

[assembly: AssemblyVersion("2.7.1.238")]

#if JET_MODE_ASSERT
[assembly: System.Diagnostics.Debuggable(System.Diagnostics.DebuggableAttribute.DebuggingModes.Default
                      | System.Diagnostics.DebuggableAttribute.DebuggingModes.DisableOptimizations
                      | System.Diagnostics.DebuggableAttribute.DebuggingModes.IgnoreSymbolStoreSequencePoints)]
#endif

// Provide internal visibility for unit-tests and visual designer.
#if !NO_INTERNALS
[assembly: InternalsVisibleTo("dotCover.Tests, PublicKey=" + AssemblyInfo.PublicKey)]
#endif
internal class AssemblyInfo
{
  public const string PublicKey = "002400000480000094000000060200000024000052534131000400000100010087F63BA6A789C30E210E7EC987234AD9FE33BAF7367993BAB1B312D6F72CA296B91ED5C658964FFB9E7570EB184A527C68C6BDBA41CFE67D8CFD3F888234206BF39205A3652D3AF3445BB6F715FDAC532E289FEA41229BAC37762B67EB16F58FEE717D2465FCA9EE17F08ED16772A1FC52C1C17022E1F0D9BDD004524A663ACA";
}
