// CALRIVEX.Lib.Etc and CALRIVEX.Lib.Defines are named by using lines only; nothing is used from them.
namespace CALRIVEX.Lib.Etc { }
namespace CALRIVEX.Lib.Defines { }
