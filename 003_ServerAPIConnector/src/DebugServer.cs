namespace ServerAPIConnector
{
    class DebugServer
    {


        //Thread used to run the debug server
        System.Threading.Thread debugServer;

        //Fire event callback delegate
        public DebugServer.FireEventDelegate eventHandle;

        //Constructor
        public DebugServer(DebugServer.FireEventDelegate FireEventCallback)
        {
            // The thread is created here but only started by FireEvent, and a Thread can be
            // started just once, so a second FireEvent call throws.
            eventHandle = FireEventCallback;
            //Create a new thread
            debugServer = new System.Threading.Thread(Run);
        }



        /// <summary>
        /// Start the debug server thread
        /// </summary>	
        public void FireEvent()
        {
            //Start the debug server thread
            debugServer.Start();
        }

        /// <summary>
        /// Debug server thread: waits three seconds, then invokes the fire event callback
        /// </summary>
        private void Run()
        {
            // The callback runs on this background thread three seconds after start, so the
            // handler must cope with being called off the caller's thread.
            System.Threading.Thread.Sleep(3000);
            eventHandle();

        }
        public delegate void FireEventDelegate();

    }
}
