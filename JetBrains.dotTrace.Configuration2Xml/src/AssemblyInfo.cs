internal class AssemblyInfo
{
  public const string PublicKey = "002400000480000094"
                                + "000000060200000024"
                                + "000052534131000400"
                                + "000100010087f63ba6"
                                + "a789c30e210e7ec987"
                                + "234ad9fe33baf73679"
                                + "93bab1b312d6f72ca2"
                                + "96b91ed5c658964ffb"
                                + "9e7570eb184a527c68"
                                + "c6bdba41cfe67d8cfd"
                                + "3f888234206bf39205"
                                + "a3652d3af3445bb6f7"
                                + "15fdac532e289fea41"
                                + "229bac37762b67eb16"
                                + "f58fee717d2465fca9"
                                + "ee17f08ed16772a1fc"
                                + "52c1c17022e1f0d9bd"
                                + "d004524a663aca";
}
