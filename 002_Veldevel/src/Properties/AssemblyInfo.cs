using System.Runtime.CompilerServices;

// 테스트(tests/Veldevel.Tests)가 내부 도구(EncUtill, ConfigUtil, Util, PosInfo)를 부른다
[assembly: InternalsVisibleTo("Veldevel.Tests")]
