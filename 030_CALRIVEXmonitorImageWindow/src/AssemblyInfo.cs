using System.Resources;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;


// アセンブリに関する一般情報は以下により管理されています。
// 属性セットを変更することで、これらの属性値を
// 変更させることができます。
[assembly: AssemblyTitle("CALRIVEX.monitor.ImageWindow")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("VelvoNex Systems Inc")]
[assembly: AssemblyProduct("monitor.ImageWindow")]
[assembly: AssemblyCopyright("Copyright (C) CYRETIX,Ltd. 2009")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: NeutralResourcesLanguage("ja")] 

// ComVisible を false に設定すると、このアセンブリ内の型は COM コンポーネントから 
// 参照不可能になります。COM からこのアセンブリ内の型にアクセスする 
// 場合は、その型の ComVisible 属性を true に設定してください。
[assembly: ComVisible(false)]

//Theme スタイルに依存するリソース ディクショナリの場所 
//(ページまたはアプリケーション リソース ディクショナリの
// リソースが見つからない場合に使用されます)
[assembly: ThemeInfo(
    ResourceDictionaryLocation.SourceAssembly, //テーマ固有のリソース ディクショナリの場所
    //(または、リソースが見つからない場合に、
    // ページ、
    // またはアプリケーション リソース ディクショナリが使用されます)
    ResourceDictionaryLocation.SourceAssembly //汎用リソース ディクショナリの場所
    //(テーマ固有のリソース ディクショナリ内に
    // リソースが見つからない場合に、ページ、または
    // アプリケーション リソース ディクショナリが使用されます)
)]


// アセンブリのバージョン情報は以下の 4 つの値で構成されています:
//
//      メジャー バージョン
//      マイナー バージョン 
//      ビルド番号
//      Revision
//
[assembly: AssemblyVersion("4.0.0.0")]
