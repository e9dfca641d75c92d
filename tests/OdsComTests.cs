/*
 * Drives OdsCom directly: each Start call begins a sequence that a timer carries on, and WaitEnd
 * polls OdsCom_GetCmdExecSts until it reaches FIN or ERR. The ECU's EEPROM is the Sandbox's ECU
 * file, so writing or deleting that file switches the ECU on or off between steps.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DrvVi2Api;
using Xunit;

namespace Tests
{
    /// <summary>
    /// OdsCom's read, write and zero sequences over the driver stand-in, and their error ends.
    /// </summary>
    public class OdsComTests
    {
        private static CmdExecSts WaitEnd(OdsCom com)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (com.OdsCom_GetCmdExecSts() != CmdExecSts.EXECSTS_FIN && com.OdsCom_GetCmdExecSts() != CmdExecSts.EXECSTS_ERR)
            {
                // A sequence that never ends fails the test after ten seconds instead of hanging
                // it.
                Assert.True(watch.ElapsedMilliseconds < 10000, "the sequence did not end");
                Thread.Sleep(5);
            }
            return com.OdsCom_GetCmdExecSts();
        }

        [Fact]
        public void ReadWriteAndZero_RunToFin()
        {
            using (Sandbox box = new Sandbox())
            {
                // Image takes index and value pairs; word 2 carries the id that ReproOds shows and
                // uses to name the CSV, as with 0x1A2B and 1A2B.csv.
                int[] ecu = Sandbox.Image(2, 0x1A2B);
                box.WriteEcu(ecu);
                OdsCom com = new OdsCom();
                Assert.True(com.CheckDDL2Dll());

                com.EepromReadStart();
                Assert.Equal(CmdExecSts.EXECSTS_FIN, WaitEnd(com));
                Assert.Equal(ecu, com.EepromReadGetData());
                // The comm flag is expected to be false once the read has ended.
                Assert.False(com.CommGetCommFlag());

                // The new image differs from the read one in words 2 and 127, so the write shows
                // in the ECU file.
                int[] image = Sandbox.Image(2, 0x3C4D, 127, 0xFFFF);
                com.EepromWriteRenewData(image);
                com.EepromWriteStart();
                Assert.Equal(CommandType.EEPROM_COMM_WRITE, com.OdsCom_GetCmdType());
                Assert.Equal(CmdExecSts.EXECSTS_FIN, WaitEnd(com));
                Assert.Equal(image, box.ReadEcu());
                // After a write, EepromReadGetData returns the written image, so the data held in
                // OdsCom follows the write.
                Assert.Equal(image, com.EepromReadGetData());

                com.EepromZeroStart(ZeroMode.EEP_ZERO_MODE_M);
                Assert.Equal(CmdExecSts.EXECSTS_FIN, WaitEnd(com));
                // Zero mode M leaves every word of this image unchanged in the ECU file.
                Assert.Equal(image, box.ReadEcu());
            }
        }

        [Fact]
        public void NoEcu_OpenFailsAndTheFirstReadReportsTheError()
        {
            using (Sandbox box = new Sandbox())
            {
                OdsCom com = new OdsCom();
                // With no ECU file, Open fails before any command has been set.
                Assert.False(com.Open());

                com.EepromReadStart();

                // frmMain reports this error only for a read: the default command type.
                Assert.Equal(CmdExecSts.EXECSTS_ERR, com.OdsCom_GetCmdExecSts());
                Assert.Equal(CommandType.EEPROM_COMM_READ, com.OdsCom_GetCmdType());
            }
        }

        [Fact]
        public void EcuLostDuringASequence_EndsInError()
        {
            using (Sandbox box = new Sandbox())
            {
                OdsCom com = new OdsCom();
                foreach (Action start in new Action[] { com.EepromReadStart, com.EepromWriteStart, () => com.EepromZeroStart(ZeroMode.EEP_ZERO_MODE_D) })
                {
                    box.WriteEcu(Sandbox.Image());
                    com.EepromReadGetData();
                    // The timer polls every 20 ms: the ECU goes before the first poll.
                    start();
                    File.Delete(box.EcuFile);

                    Assert.Equal(CmdExecSts.EXECSTS_ERR, WaitEnd(com));
                    // The pause checks that ERR stays once reached and is not replaced by a later
                    // poll.
                    Thread.Sleep(100);
                    Assert.Equal(CmdExecSts.EXECSTS_ERR, com.OdsCom_GetCmdExecSts());
                    // Each error end stops the polling and closes the port.
                    Assert.False(Private.Get<System.Timers.Timer>(com, "tmrConn").Enabled);
                    Assert.False(com.CommGetCommFlag());
                }
            }
        }
    }
}
