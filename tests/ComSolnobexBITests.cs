/*
 * Drives a ReplyIntegration directly with byte frames laid out like the server's. No connection is
 * involved. The constructor first feeds a connected frame, whose seq "AB123" becomes the prefix of
 * order seqs. Each test combines an order, then builds reply frames from the parser's structs with
 * Frame and Fill. Receive feeds each frame and expects exactly one ReceivedReturn event and no
 * errors. The tests follow the order row through accepted, error, filled and cancelled replies,
 * and the last test checks the price text helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using com.solnobex.BI;
using Xunit;
using P = com.solnobex.BI.SockClientParserFunction;
using ReceivedAcion = zendavex.trade.ReceivedAcion;

namespace BackEnd.Tests
{
    public class ComSolnobexBITests
    {
        /// <summary>
        /// Receive clears got before each frame, but errors is never cleared. Any Error raised
        /// earlier in a test therefore fails the next Receive.
        /// </summary>
        readonly List<ReceivedReturnEventArgs> got = new List<ReceivedReturnEventArgs>();
        readonly List<string> errors = new List<string>();
        readonly ReplyIntegration ri = new ReplyIntegration { Tradedate = "20261213", UserID = "api01" };

        public ComSolnobexBITests()
        {
            ri.ReceivedReturn += e => got.Add(e);
            ri.Error += msg => errors.Add(msg);
            // the server opens the session with a connected frame whose seq gives the order seq prefix
            ri.Received(ri.CombineConnected("AB123"));
        }

        // A frame as the server sends it: the header, the body struct with every field space-padded
        // to its width, then 0x0A; LENGTH is the body length, big-endian.
        static byte[] Frame<T>(Order_Operations op, string seq, Dictionary<string, string> body) where T : struct
        {
            // The body is serialized first because its byte length goes into the header's LENGTH.
            byte[] b = P.StructureToByteArray(Fill<T>(body));
            // OLDSEQ and NEWSEQ both carry the order's seq, and the tests expect the reply to land
            // on the order row with that seq.
            P.SOLNOBEXHead head = Fill<P.SOLNOBEXHead>(new Dictionary<string, string> { { "MESSAGETIME", "093015123" }, { "OLDSEQ", seq }, { "NEWSEQ", seq } });
            head.HEAD = new[] { (byte)op };
            // The two bytes are the high byte and then the low byte. A 128-byte body gives {0,
            // 128}, and a 300-byte body would give {1, 44}.
            head.LENGTH = new[] { (byte)(b.Length >> 8), (byte)b.Length };
            // The frame is the header, then the body, then a single 0x0A terminator.
            return P.StructureToByteArray(head).Concat(b).Concat(new byte[] { 0x0A }).ToArray();
        }

        static T Fill<T>(Dictionary<string, string> values) where T : struct
        {
            // The struct is boxed into o once, so each FieldInfo.SetValue changes the same
            // instance. Calling SetValue on an unboxed T would only change a boxed copy.
            object o = new T();
            foreach (FieldInfo f in typeof(T).GetFields())
            {
                // Every field is a byte array of its MarshalAs SizeConst width, prefilled with
                // spaces. A value is copied in from the left, so "2" in a width-4 field becomes "2
                // ". A value longer than the width makes CopyTo throw.
                byte[] b = Enumerable.Repeat((byte)' ', f.GetCustomAttribute<MarshalAsAttribute>().SizeConst).ToArray();
                string v;
                // The bytes come from Encoding.Default, so non-ASCII text such as the error status
                // takes more than one byte per character.
                if (values.TryGetValue(f.Name, out v)) Encoding.Default.GetBytes(v).CopyTo(b, 0);
                f.SetValue(o, b);
            }
            return (T)o;
        }

        string NewOrder()
        {
            string seq, data;
            // Combine returns the frame and puts the new seq in seq. The seq is the connected
            // frame's prefix plus a counter, so the first order is "AB1230001".
            byte[] frame = ri.Combine("1", "0", "F000001", "", "1234567", "1", "", "TXFL6", "B", "2", 18000m, 2, "R", "0", "", out seq, out data);
            // The frame is a 50-byte header, a 128-byte order body and the terminator, 179 bytes
            // in all.
            Assert.Equal(50 + 128 + 1, frame.Length);
            Assert.Equal((byte)Order_Operations.ORDER, frame[0]);
            // Bytes 48 and 49 are LENGTH, 128 written big-endian.
            Assert.Equal(new byte[] { 0, 128 }, frame.Skip(48).Take(2));
            return seq;
        }

        /// <summary>
        /// The fields are shared by reply, error and match frames. EXECTYPE "0" is taken as a
        /// new-order reply and "4" as a cancel, and before/after are the quantities before and
        /// after the event.
        /// </summary>
        static Dictionary<string, string> Body(string exectype, string before, string after)
        {
            return new Dictionary<string, string> {
                { "EXECTYPE", exectype }, { "TRADEDATE", "20261213" }, { "ORDERTIME", "093015123" }, { "PRODUCTKIND", "1" },
                { "BROKERID", "F000001" }, { "ORDERNO", "A0001" }, { "INVESTORACNO", "1234567" }, { "COMMODITYID", "TXFL6" },
                { "BS", "B" }, { "ORDERPRICE", "18000" }, { "ORDERQUANTITY", "2" }, { "BEFOREQUANTITY", before },
                { "AFTERQUANTITY", after }, { "ORDERCONDITION", "R" }, { "OPENOFFSETFLAG", "0" }, { "ORDERTYPE", "2" },
                { "NETWORKID", "N00000000001" }, { "ORDERKIND", "0" },
            };
        }

        ReceivedReturnEventArgs Receive(byte[] frame)
        {
            got.Clear();
            ri.Received(frame);
            Assert.Empty(errors);
            // Assert.Single fails unless exactly one event came, and returns that event.
            return Assert.Single(got);
        }

        [Fact]
        public void AcceptedOrderReplyMarksTheCombinedOrderOrdered()
        {
            string seq = NewOrder();
            Assert.Equal("AB1230001", seq);
            // Before any reply, the combined order's row already exists with the START status.
            Assert.Equal(ReplyIntegration.START, ri.OrderReply.Rows[0]["STATUSCODE"]);

            ReceivedReturnEventArgs e = Receive(Frame<P.Reply>(Order_Operations.REPLY, seq, Body("0", "0", "2")));

            Assert.Equal(ReceivedAcion.ReceivedReply, e.ReceiveAcion);
            Assert.Equal(seq, e.ReplyObject.ReplyDr["SEQ"]);
            Assert.Equal(ReplyIntegration.ORDERED_CODE, e.ReplyObject.ReplyDr["STATUSCODE"]);
            Assert.Equal(ReplyIntegration.ORDERED, e.ReplyObject.ReplyDr["ORDERSTATUS"]);
            Assert.Equal("A0001", e.ReplyObject.ReplyDr["ORDERNO"]);
            // The whole order quantity of 2 is still unmatched after acceptance.
            Assert.Equal(2, e.ReplyObject.ReplyDr["NOMATCHQTY"]);
        }

        [Fact]
        public void ErrorReplyPutsTheServersCodeAndTextOnTheOrder()
        {
            string seq = NewOrder();
            Dictionary<string, string> body = Body("0", "0", "0");
            // The error struct carries STATUSCODE and ORDERSTATUS, which Body does not set. The
            // server's own code and text must come through unchanged.
            body["STATUSCODE"] = "ERRDS01";
            body["ORDERSTATUS"] = "委託失敗";

            ReceivedReturnEventArgs e = Receive(Frame<P.ReplyError>(Order_Operations.ERROR_REPLY, seq, body));

            Assert.Equal(ReceivedAcion.ReceivedErrorReply, e.ReceiveAcion);
            Assert.Equal("ERRDS01", e.ReplyObject.ReplyDr["STATUSCODE"]);
            // The status is trimmed because the field is space-padded to its width.
            Assert.Equal("委託失敗", e.ReplyObject.ReplyDr["ORDERSTATUS"].ToString().Trim());
            // An error reply leaves the order row in OrderReply.
            Assert.Equal(seq, ri.OrderReply.Rows[0]["SEQ"]);
        }

        [Fact]
        public void FullFillAfterTheReplyMarksTheOrderMatchedAndRetiresIt()
        {
            string seq = NewOrder();
            Receive(Frame<P.Reply>(Order_Operations.REPLY, seq, Body("0", "0", "2")));
            Dictionary<string, string> fill = Body("", "", "");
            fill.Remove("ORDERPRICE");
            fill["MATCHTIME"] = "093016456";
            fill["MATCHPRICE"] = "18001";
            fill["MATCHQUNTITY"] = "2";
            // The extra price and quantity fields are set to 0 so they are not left as spaces.
            fill["MATCHPRICE1"] = fill["MATCHQUNTITY1"] = fill["MATCHPRICE2"] = fill["MATCHQUNTITY2"] = "0";
            fill["SEQUENCENO"] = "0000000001";

            ReceivedReturnEventArgs e = Receive(Frame<P.MatchReply>(Order_Operations.MATCH_REPLY, seq, fill));

            Assert.Equal(ReceivedAcion.ReceivedMatchReply, e.ReceiveAcion);
            Assert.Equal(ReplyIntegration.MATCHED_CODE, e.ReplyObject.ReplyDr["STATUSCODE"]);
            Assert.Equal(ReplyIntegration.MATCHED, e.ReplyObject.ReplyDr["ORDERSTATUS"]);
            Assert.Equal(0, e.ReplyObject.ReplyDr["NOMATCHQTY"]);
            Assert.Equal(18001m, e.ReplyObject.ReplyMatchDr["MATCHPRICE"]);
            // The wire time "093016456" is reformatted as "09:30:16.456".
            Assert.Equal("09:30:16.456", e.ReplyObject.ReplyMatchDr["MATCHTIME"]);
            // Filling all 2 lots removes the order's row from OrderReply.
            Assert.Equal(0, ri.OrderReply.Rows.Count);
        }

        [Fact]
        public void CancelReplyGoesByItsExecTypeAndMarksTheOrderCancelled()
        {
            string seq = NewOrder();
            Receive(Frame<P.Reply>(Order_Operations.REPLY, seq, Body("0", "0", "2")));

            // The operation is still REPLY, but EXECTYPE "4" makes it a delete reply. The before
            // and after quantities of 2 and 0 give DELQTY 2 and leave nothing unmatched.
            ReceivedReturnEventArgs e = Receive(Frame<P.Reply>(Order_Operations.REPLY, seq, Body("4", "2", "0")));

            Assert.Equal(ReceivedAcion.ReceivedDeleteReply, e.ReceiveAcion);
            Assert.Equal(ReplyIntegration.ORDEREDCANCEL_CODE, e.ReplyObject.ReplyDr["STATUSCODE"]);
            Assert.Equal(2, e.ReplyObject.ReplyDr["DELQTY"]);
            Assert.Equal(0, e.ReplyObject.ReplyDr["NOMATCHQTY"]);
        }

        [Fact]
        public void PriceTextKeepsItsWidthItsSignAndZero()
        {
            // The price 12 with no decimals is zero-padded to width 5, giving "00012", and
            // setPriceByte gives the same text as ASCII bytes.
            Assert.Equal("00012", Function.setPrice(5, 0, 12m));
            Assert.Equal("00012", Encoding.ASCII.GetString(Function.setPriceByte(5, 0, 12m)));
            // This is -5 as a big-endian 4-byte integer. With 2 decimals it becomes -0.05, printed
            // without the leading zero.
            byte[] minusFive = BitConverter.GetBytes(-5);
            if (BitConverter.IsLittleEndian) Array.Reverse(minusFive);
            Assert.Equal("-.05", Function.setPriceCOMP("S", 3, 2, minusFive));
            // All-zero bytes give "0" rather than a padded or signed text.
            Assert.Equal("0", Function.setPriceCOMP("", 2, 0, new byte[] { 0, 0 }));
        }
    }
}
