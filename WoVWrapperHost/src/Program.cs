using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using WoVClientApplicationDataTypes;
using System.Diagnostics;
using System.Threading;

namespace WoVClientApplication.WoVWrapperHost
{
	public class WoVWrapperHost
	{
        private static String EventSourceName = "IntelWoVClientAppHost";
        private static String EventLogName = "WoVClientAppHostLog";

        public static void Main(string[] args)
		{
            // The source check comes before the argument check, so even a run with a port ends
            // here when the source is missing.
            if (!EventLog.SourceExists(EventSourceName))
            {
                try
                {
                    EventLog.CreateEventSource(EventSourceName, EventLogName);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("CreateEventSource({0}, {1}) thrown and exception: {2}", EventSourceName, EventLogName, ex);
                    return;
                }
                Console.WriteLine("Created IntelWoVClientAppHost EventSource, need to restart the application...");
                return;
            }

            // Only args[0] is used, and it is not checked; text that is not a number makes the Uri
            // built inside the try below throw, and that exception is logged.
            if (args.Length == 0)
            {
                Console.WriteLine("Please specify service port number");
                return;
            }

            // Unhandled exceptions on any thread are written to the event log before the process
            // ends.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ErrorHandler);

            String baseAddress = String.Concat("net.tcp://127.0.0.1:", args[0]);
            NetTcpBinding b = new NetTcpBinding(SecurityMode.Transport);
            // All four timeouts are unbounded, so the service side never times out sending,
            // receiving, opening or closing.
            b.SendTimeout = TimeSpan.MaxValue;
            b.ReceiveTimeout = TimeSpan.MaxValue;
            b.OpenTimeout = TimeSpan.MaxValue;
            b.CloseTimeout = TimeSpan.MaxValue;
            // Messages above 65536 bytes are refused on this side; for buffered transfer, the
            // buffer size must equal the message size limit.
            b.MaxBufferSize = 65536;
            b.MaxReceivedMessageSize = 65536;

            try
            {
                using (ServiceHost h = new ServiceHost(typeof(WoVWrapper.WoVServiceApiWrapper), new Uri(baseAddress)))
                {
                    /* Add endpoints for all interface's that are exposed through the WoVWrapperHost */
                    h.AddServiceEndpoint(typeof(IWoVServiceApiWrapper), b, baseAddress);
					h.AddServiceEndpoint(typeof(IMultiPaSetupApiWrapper), b, baseAddress);
                    // Clients use the manager contract to check that the host is up and to set
                    // Terminate.
                    h.AddServiceEndpoint(typeof(IWoVServiceManager), b, baseAddress);

/* 
 * Wait for app to close the wrapper gracefully.
 */
                    IWoVServiceManager serviceManage;
                    try
                    {
                        // Open fails with AddressAlreadyInUseException when another process holds
                        // the port; that case is logged only as a warning, and the process ends.
                        h.Open();
                        // This binding keeps default settings and matches the service only in
                        // transport security, so the polling calls keep the default timeouts.
                        NetTcpBinding swb = new NetTcpBinding(SecurityMode.Transport);
                        serviceManage = ChannelFactory <IWoVServiceManager>.CreateChannel(swb,
                                                                 new EndpointAddress(baseAddress));
                        ((ICommunicationObject)serviceManage).Open();
                        Console.WriteLine("Service started at: " + baseAddress);
                    }
                    catch (AddressAlreadyInUseException)
                    {
                        using (EventLog evt = new EventLog(EventLogName, ".", EventSourceName))
                        {
                            evt.WriteEntry(String.Format("Error opening endpoint on address {0}, AddressAlreadyInUseException was thrown.", baseAddress), EventLogEntryType.Warning);
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        using (EventLog evt = new EventLog(EventLogName, ".", EventSourceName))
                        {
                            evt.WriteEntry(String.Format("Error opening endpoint on address {0}, Exception was thrown: {1}", baseAddress, ex), EventLogEntryType.Error);
                        }
                        Console.WriteLine(ex.ToString());
                        return;
                    }

                    // A Terminate set during these ten seconds is still seen, because the flag
                    // stays on the service object.
                    Thread.Sleep(10000); /* Gross to wait while app opens */
                    while (true)
                    {
                        bool isItTerminatedYet = false;
                        try
                        {
                            isItTerminatedYet = serviceManage.Terminate;
                            if(isItTerminatedYet == true)
                                break;
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                            using (EventLog evt = new EventLog(EventLogName, ".", EventSourceName))
                            {
                                evt.WriteEntry(String.Format("Exception was thrown: {0}", e), EventLogEntryType.Error);
                            }
                            break;
                        }
                        Thread.Sleep(1000);
                    }
/* 
 * Close the ServiceHost.
 */
                    h.Close();

                 }//using (ServiceHost h...) 
            }
            catch (Exception e)
            {
                // Catches failures from building or closing the host, including a bad port in the
                // address.
                using (EventLog evt = new EventLog(EventLogName, ".", EventSourceName))
                {
                    evt.WriteEntry(String.Format("Exception was thrown: {0}", e), EventLogEntryType.Error);
                }
                Console.WriteLine(e.ToString());
            }
        }//Main

        private static void ErrorHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            using (EventLog evt = new EventLog(EventLogName, ".", EventSourceName))
            {
                evt.WriteEntry(String.Format("Exception was thrown: {0}", e), EventLogEntryType.Error);
            }

        }
    }
}
