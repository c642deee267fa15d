/*
 * Starts the WPF application under Prism. OnStartup records the UI thread context and installs an
 * assembly resolver. It then loads the login assembly to get its config type, reads settings.json,
 * and points the print-data HTTP client and the scan-server TCP client at the configured hosts.
 * After that, base startup creates MainWindow and loads the check, login and main modules. The
 * login config type is kept in a field so that OnExit can read its static IsConfigUpdate flag and
 * save the file before shutting down the network clients. The resolver and settings must be in
 * place before base.OnStartup, because module loading depends on both.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Prism;
using Prism.Ioc;
using Prism.Modularity;
using TorviTro.Check;
using TorviTro.Common.Config;
using TorviTro.Login.Common.Config;
using TorviTro.Net.Tcp;
using TorviTro.Scan.Common.Config;
using TorviTro.Scan.Common.Message;
using TorviTro.Ui.Dialog;
using TorviTro.Ui.Tables.Http;
using TorviTro.Views;
using TorviTroCommon.Common.Common;

namespace TorviTro
{
    /// <summary>
    /// 程序入口：读配置，连接扫描服务端，显示主窗口并加载校验、登录、主界面模块
    /// </summary>
    public partial class App : PrismApplication
    {
        // 登录与主界面模块引用本程序，不能被本程序引用，运行时从程序目录加载
        private static readonly string LoginDll = Path.Combine(AppContext.BaseDirectory, "TorviTro.Login.dll");
        private static readonly string MainDll = Path.Combine(AppContext.BaseDirectory, "TorviTro.Main.dll");

        /// <summary>
        /// Set in OnStartup. OnExit reflects on it, so OnExit relies on startup having loaded the
        /// login assembly.
        /// </summary>
        private Type _loginConfig;

        protected override void OnStartup(StartupEventArgs e)
        {
            // Must run on the UI thread before anything calls Execute.OnUiThread, so that work
            // from network threads can be marshalled back to this thread.
            Execute.InitializeWithContext();
            // 模块及其引用的库（如 TorviTroMap）不在 TorviTro.deps.json 中，按名字从程序目录加载
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                // Keeps only the simple name from the requested display name, so a request that
                // carries version and culture parts maps to SimpleName.dll in the program
                // directory.
                var file = Path.Combine(AppContext.BaseDirectory, new AssemblyName(args.Name).Name + ".dll");
                // Returning null lets the runtime report the load failure in its usual way.
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            // The type is looked up by name because this program cannot reference the login
            // assembly. Passing true makes a missing type throw at startup instead of returning
            // null.
            _loginConfig = Assembly.LoadFrom(LoginDll).GetType("TorviTro.Login.Common.Config.LoginConfigParam", true);
            // Fills each listed type's static properties from the settings section of the same
            // name. The AppSettings.Get calls below depend on this load having run first.
            AppSettings.Load(typeof(CheckConfigParam), typeof(ScanConfigParam), _loginConfig);

            HttpUrl.SetBaseUrl(AppSettings.Get("PrintDataServer", "Host"), AppSettings.Get("PrintDataServer", "Port"));
            // Creates the scan-server client under a fixed name, then fetches it back by that name
            // to attach the JSON message handler. The port text must parse as an integer, or
            // startup throws.
            NetClientUtil.Instance.Create(NetClientUtil.ClientName, AppSettings.Get("ScanServer", "Host"), int.Parse(AppSettings.Get("ScanServer", "Port")), true, 4)
                .GetClient(NetClientUtil.ClientName).AddRecvEvent(ScanServerMsgHandler.JsonClientHandler);

            // Base startup runs the Prism sequence (type registration, module catalog, shell
            // creation, module initialization), so all the setup above is ready before any module
            // code runs.
            base.OnStartup(e);
        }

        protected override Window CreateShell()
        {
            return Container.Resolve<MainWindow>();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterDialog<AlertDialog, AlertDialogViewModel>(nameof(AlertDialog));
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            moduleCatalog.AddModule<CheckModule>();
            // Ref points the catalog at the DLL file, so Prism loads the module type from that
            // file at runtime.
            moduleCatalog.AddModule(new ModuleInfo("LoginModule", "TorviTro.Login.LoginModule") { Ref = LoginDll });
            moduleCatalog.AddModule(new ModuleInfo("MainModule", "TorviTro.Main.MainModule") { Ref = MainDll });
        }

        /// <summary>
        /// 登录参数有改动（记住密码、自动登录）时写回配置文件
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            // The cast assumes that the login config type has a public static bool IsConfigUpdate
            // property.
            if ((bool)_loginConfig.GetProperty("IsConfigUpdate").GetValue(null))
            {
                AppSettings.Save(_loginConfig);
            }
            NetClientUtil.Instance.ShutDown();
            base.OnExit(e);
        }
    }
}
