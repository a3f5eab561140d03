using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IO.Telrivo.Flic2libandroid;
using Java.Interop;

namespace LorveNex.Example
{
    /// <summary>
    /// The button device, as `location` plays the GPS: the Java side of the Bluetooth button library (part 007's
    /// binding) is played here. Its manager lists the paired buttons, finds one by address, forgets one; the scan the
    /// app started finds the button the user typed and hands it to the app's scan callback; a button the app connects
    /// reports ready, and its presses go to the listeners the app added to it. The app's own code does the rest.
    /// </summary>
    public sealed partial class AppHost
    {
        static readonly List<Flic2Button> Buttons = new List<Flic2Button>();
        static readonly Dictionary<Flic2Button, List<Flic2ButtonListener>> ButtonListeners = new Dictionary<Flic2Button, List<Flic2ButtonListener>>();
        static IFlic2ScanCallback _buttonScan;
        // Played from the start (with the class's first use), as the app may start a scan before any typed button command.
        static readonly Flic2Manager ButtonManager = PlayButtonLibrary();

        /// <summary>button pair &lt;address&gt; [name] | click|double|hold &lt;address&gt;</summary>
        public async Task Button(string verb, string address, string name)
        {
            if (!new[] { "pair", "click", "double", "hold" }.Contains(verb))
                throw new ArgumentException("say pair, click, double or hold");
            if (verb == "pair")
            {
                var scan = _buttonScan ?? throw new InvalidOperationException("no scan is running (the app starts one to add a button)");
                var button = JavaSide.New<Flic2Button>();
                JavaSide.Answer(button, "getBdAddr", address ?? throw new ArgumentException("say the button's address"));
                JavaSide.Answer(button, "getUuid", address);
                JavaSide.Answer(button, "getName", name);
                JavaSide.Answer(button, "getConnectionState", 0);
                JavaSide.Answer(button, "addListener", (Func<object[], object>)(a => { ButtonListeners[button].Add((Flic2ButtonListener)a[0]); return null; }));
                JavaSide.Answer(button, "connect", (Func<object[], object>)(a => Connected(button, true)));
                JavaSide.Answer(button, "disconnectOrAbortPendingConnection", (Func<object[], object>)(a => Connected(button, false)));
                ButtonListeners[button] = new List<Flic2ButtonListener>();
                Buttons.Add(button);
                JavaSide.Answer(ButtonManager, "getButtons", Buttons);
                _buttonScan = null;
                scan.OnDiscovered(address);
                scan.OnConnected();
                scan.OnComplete(Telrivo2ScanCallback.ResultSuccess, 0, button);
            }
            else
            {
                var button = Buttons.FirstOrDefault(b => b.BdAddr == address) ?? throw new InvalidOperationException($"no paired button has the address {address}");
                foreach (var listener in ButtonListeners[button].ToList())
                    listener.OnButtonSingleOrDoubleClickOrHold(button, false, false, 0, verb == "click", verb == "double", verb == "hold");
            }
            await Settle(null);
        }

        /// <summary>The library's manager: its scan, and its list of paired buttons.</summary>
        static Flic2Manager PlayButtonLibrary()
        {
            var manager = Flic2Manager.InitAndGetInstance(null, null);
            JavaSide.Answer(manager, "startScan", (Func<object[], object>)(a => _buttonScan = (IFlic2ScanCallback)a[0]));
            JavaSide.Answer(manager, "stopScan", (Func<object[], object>)(a => _buttonScan = null));
            JavaSide.Answer(manager, "getButtonByBdAddr", (Func<object[], object>)(a => Buttons.FirstOrDefault(b => b.BdAddr == (string)a[0])));
            JavaSide.Answer(manager, "forgetButton", (Func<object[], object>)(a =>
            {
                Buttons.Remove((Flic2Button)a[0]);
                JavaSide.Answer(manager, "getButtons", Buttons);
                return null;
            }));
            return manager;
        }

        /// <summary>A button (in reach) connects and is ready for presses, or is disconnected; its listeners are told.</summary>
        static object Connected(Flic2Button button, bool connected)
        {
            JavaSide.Answer(button, "getConnectionState", connected ? 3 : 0);
            foreach (var listener in ButtonListeners[button].ToList())
                if (connected)
                {
                    listener.OnConnect(button);
                    listener.OnReady(button, 0);
                }
                else
                    listener.OnDisconnect(button);
            return null;
        }
    }
}
