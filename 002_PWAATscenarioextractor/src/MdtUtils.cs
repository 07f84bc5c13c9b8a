/*
 * Holds a 128-entry opcode table for scenario messages, two record types for a decoded message and
 * a label entry, and two passes that annotate a dictionary of decoded messages. Each pass picks
 * messages by their Code, turns a parameter n into an OffsetHeader of (n + 1) * 4, and matches it
 * against the given LabelOffset list. Code35_Dump appends a MarkPos35 line to the Text of the
 * message an 0x35 entry targets. Code36_78_Dump appends MarkLabel lines to messages that the
 * current block's labels point at, then checks that each 0x36 or 0x78 message has a label. Both
 * passes change MessageDetail objects in place and throw at the first reference they cannot
 * resolve, so messages handled before that point keep their new lines. Each call appends again, so
 * running a pass twice on one dictionary duplicates its markers.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace PWAAT_scenario_extractor
{
    /// <summary>
    /// Has no state of its own apart from the opcode table in Opcode; the dump methods take
    /// everything they read or change as arguments.
    /// </summary>
    public static class MdtUtils
    {
        /// <summary>
        /// One entry of the opcode table. Its setters are private, so only code inside this class
        /// can fill an instance, and the static constructor is the only place shown that does.
        /// </summary>
        public class Opcode
        {
            /// <summary>
            /// Backing array for Opcodes. It is filled once by the static constructor before any
            /// member of Opcode is first used, and the readonly field is never replaced afterwards.
            /// </summary>
            private static readonly Opcode[] _opcodeList;

            /// <summary>
            /// The opcode value as it appears in MessageDetail.Code. Within the table it equals the
            /// entry's index, from 0x00 to 0x7F.
            /// </summary>
            public ushort Code { get; private set; }
            /// <summary>
            /// Display name. Entries named Op_XX carry only their hex code; the others have a
            /// descriptive name.
            /// </summary>
            public string Name { get; private set; }
            /// <summary>
            /// Number of int parameters the opcode takes. Values in the table range from 0 to 7,
            /// and 0x4F is the only entry with 7.
            /// </summary>
            public int ParamCount { get; private set; }

            /// <summary>
            /// Exposes the array as an IReadOnlyList, so callers can index it by opcode value but
            /// cannot assign elements through this view. For example, Opcodes[0x35] is the entry
            /// with Code 0x35 and ParamCount 2.
            /// </summary>
            public static IReadOnlyList<Opcode> Opcodes => _opcodeList;

            /// <summary>
            /// Runs once, before the first access to a static member or the first instance is
            /// created, and is the only writer of _opcodeList.
            /// </summary>
            static Opcode()
            {
                // The array length is fixed at 128, and the initializer lists exactly 128 entries
                // in ascending Code order, so index i holds Code i. Reordering entries would break
                // lookup by index, and a count other than 128 fails to compile.
                _opcodeList = new Opcode[128]
                {
                    new Opcode()
                    {
                        // Codes are written in hex to line up with the index position, and the
                        // same pattern repeats for each entry down to 0x7F.
                        Code = 0x00,
                        Name = "Nop",
                        ParamCount = 0
                    },
                   new Opcode()
                    {
                        Code = 0x01,
                        Name = "NewLine",
                        ParamCount = 0
                    },
                   new Opcode()
                    {
                        Code = 0x02,
                        Name = "ReadKey",
                        ParamCount = 0
                    },
                   new Opcode()
                    {
                        Code = 0x03,
                        Name = "SetTextColor",
                        ParamCount = 1
                    },
                   new Opcode()
                    {
                        Code = 0x04,
                        Name = "Op_04",
                        ParamCount = 1
                    },
                   new Opcode()
                    {
                        Code = 0x05,
                        Name = "PlayBGM",
                        ParamCount = 2
                    },
                   new Opcode()
                    {
                        Code = 0x06,
                        Name = "ControlSE",
                        ParamCount = 2
                    },
                   new Opcode()
                    {
                        Code = 0x07,
                        Name = "Op_07",
                        ParamCount = 0
                    },
                   new Opcode()
                    {
                        Code = 0x08,
                        Name = "Op_08",
                        ParamCount = 2
                    },
                   new Opcode()
                    {
                        Code = 0x09,
                        Name = "Op_09",
                        ParamCount = 3
                    },
                   new Opcode()
                    {
                        Code = 0x0A,
                        Name = "Op_0A",
                        ParamCount = 1
                    },
                    new Opcode()
                    {
                        Code = 0x0B,
                        Name = "SetMessageTime",
                        ParamCount = 1
                    },
                     new Opcode()
                    {
                        Code = 0x0C,
                        Name = "Wait",
                        ParamCount = 1
                    },
                    new Opcode()
                    {
                        Code = 0x0D,
                        Name = "Exit",
                        ParamCount = 0
                    },
                     new Opcode()
                    {
                        Code = 0x0E,
                        Name = "SetSpeakerId",
                        ParamCount = 1
                    },
                    new Opcode()
                    {
                        Code = 0x0F,
                        Name = "SetTukkomi",
                        ParamCount = 1
                    },
                     new Opcode()
                    {
                        Code = 0x10,
                        Name = "SetGSFlag",
                        ParamCount = 1
                    },
                     new Opcode()
                    {
                        Code = 0x11,
                        Name = "Op_11",
                        ParamCount = 0
                    },
                      new Opcode()
                    {
                        Code = 0x12,
                        Name = "PlayFadeCtrl",
                        ParamCount = 3
                    },
                       new Opcode()
                    {
                        Code = 0x13,
                        Name = "SetItemPlateCtrl",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x14,
                        Name = "CloseItemPlateCtrl",
                        ParamCount = 0
                    },
                        new Opcode()
                    {
                        Code = 0x15,
                        Name = "Op_15",
                        ParamCount = 0
                    },
                        new Opcode()
                    {
                        Code = 0x16,
                        Name = "NextScenario",
                        ParamCount = 0
                    },
                        new Opcode()
                    {
                        Code = 0x17,
                        Name = "AddRecord",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x18,
                        Name = "DeleteRecord",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x19,
                        Name = "UpdateRecord",
                        ParamCount = 2
                    },
                      new Opcode()
                    {
                        Code = 0x1A,
                        Name = "CourtScroll",
                        ParamCount = 4
                    },
                       new Opcode()
                    {
                        Code = 0x1B,
                        Name = "SetBackground",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x1C,
                        Name = "Op_1C",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x1D,
                        Name = "ScrollBackground",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x1E,
                        Name = "PlayCharacterAnimation",
                        ParamCount = 3
                    },
                     new Opcode()
                    {
                        Code = 0x1F,
                        Name = "StopCutUpScroll",
                        ParamCount = 0
                    },
                       new Opcode()
                    {
                        Code = 0x20,
                        Name = "SetNextNumber",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x21,
                        Name = "Op_21",
                        ParamCount = 0
                    },
                      new Opcode()
                    {
                        Code = 0x22,
                        Name = "FadeOutBGM",
                        ParamCount = 2
                    },
                    new Opcode()
                    {
                        Code = 0x23,
                        Name = "ReplayBGM",
                        ParamCount = 2
                    },
                    new Opcode()
                    {
                        Code = 0x24,
                        Name = "Op_24",
                        ParamCount = 0
                    },
                    new Opcode()
                    {
                        Code = 0x25,
                        Name = "Nop2",
                        ParamCount = 0
                    },
                      new Opcode()
                    {
                        Code = 0x26,
                        Name = "SetStatusFlag",
                        ParamCount = 1
                    },
                    new Opcode()
                    {
                        Code = 0x27,
                        Name = "Quake",
                        ParamCount = 2
                    },
                     new Opcode()
                    {
                        Code = 0x28,
                        Name = "Op_28",
                        ParamCount = 1
                    },
                     new Opcode()
                    {
                        Code = 0x29,
                        Name = "Op_29",
                        ParamCount = 1
                    },
                     new Opcode()
                    {
                        Code = 0x2A,
                        Name = "Op_2A",
                        ParamCount = 3
                    },
                     new Opcode()
                    {
                        Code = 0x2B,
                        Name = "DoDamage",
                        ParamCount = 0
                    },
                     new Opcode()
                    {
                        Code = 0x2C,
                        Name = "Op_2C",
                        ParamCount = 1
                    },
                    new Opcode()
                    {
                        Code = 0x2D,
                        Name = "Op_2D",
                        ParamCount = 0
                    },
                      new Opcode()
                    {
                        Code = 0x2E,
                        Name = "ClearText",
                        ParamCount = 0
                    },
                     new Opcode()
                    {
                        Code = 0x2F,
                        Name = "PlayObjectAnimation",
                        ParamCount = 2
                    },
                      new Opcode()
                    {
                        Code = 0x30,
                        Name = "SetMessageSE",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x31,
                        Name = "CharFade",
                        ParamCount = 2
                    },
                    new Opcode()
                    {
                        Code = 0x32,
                        Name = "MapData",
                        ParamCount = 2
                    },
                     new Opcode()
                    {
                        Code = 0x33,
                        Name = "MapData2",
                        ParamCount = 5
                    },
                     new Opcode()
                    {
                        Code = 0x34,
                        Name = "Op_34",
                        ParamCount = 0
                    },
                     new Opcode()
                    {
                        Code = 0x35,
                        Name = "Op_35",
                        ParamCount = 2
                    },
                     new Opcode()
                    {
                        Code = 0x36,
                        Name = "Op_36",
                        ParamCount = 1
                    },
                     new Opcode()
                    {
                        Code = 0x37,
                        Name = "SetTalkDataSw",
                        ParamCount = 2
                    },
                      new Opcode()
                    {
                        Code = 0x38,
                        Name = "SetActiveCharacterAnimation",
                        ParamCount = 1
                    },
                     new Opcode()
                    {
                        Code = 0x39,
                        Name = "LoadSprite",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x3A,
                        Name = "SetMapIconPosition",
                        ParamCount = 3
                    },
                      new Opcode()
                    {
                        Code = 0x3B,
                        Name = "SetMapIconParameters",
                        ParamCount = 2
                    },
                      new Opcode()
                    {
                        Code = 0x3C,
                        Name = "MapIconBlink",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x3D,
                        Name = "MapIconVisible",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x3E,
                        Name = "Op_3E",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x3F,
                        Name = "Op_3F",
                        ParamCount = 0
                    },
                       new Opcode()
                    {
                        Code = 0x40,
                        Name = "SetStatusPointCursolOff",
                        ParamCount = 0
                    },
                       new Opcode()
                    {
                        Code = 0x41,
                        Name = "SetSubWindowReqTMain",
                        ParamCount = 0
                    },
                      new Opcode()
                    {
                        Code = 0x42,
                        Name = "SetSoundFlag",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x43,
                        Name = "SetLifeGauge",
                        ParamCount = 1
                    },
                        new Opcode()
                    {
                        Code = 0x44,
                        Name = "Judgment",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x45,
                        Name = "Op_45",
                        ParamCount = 0
                    },
                       new Opcode()
                    {
                        Code = 0x46,
                        Name = "CutIn",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x47,
                        Name = "VolumeChangeBGM",
                        ParamCount = 2
                    },
                      new Opcode()
                    {
                        Code = 0x48,
                        Name = "SetMessageBoardPos",
                        ParamCount = 2
                    },
                      new Opcode()
                    {
                        Code = 0x49,
                        Name = "Op_49",
                        ParamCount = 0
                    },
                       new Opcode()
                    {
                        Code = 0x4A,
                        Name = "CheckGuilty",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x4B,
                        Name = "MapIconChangeUV",
                        ParamCount = 2
                    },
                        new Opcode()
                    {
                        Code = 0x4C,
                        Name = "IsBackgroundScrolling",
                        ParamCount = 0
                    },
                        new Opcode()
                    {
                        Code = 0x4D,
                        Name = "Op_4D",
                        ParamCount = 2
                    },
                      new Opcode()
                    {
                        Code = 0x4E,
                        Name = "AnimationGoIdle",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x4F,
                        Name = "SetPsylockData",
                        ParamCount = 7
                    },
                       new Opcode()
                    {
                        Code = 0x50,
                        Name = "ClearPsylock",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x51,
                        Name = "RoomSeqChange",
                        ParamCount = 2
                    },
                       new Opcode()
                    {
                        Code = 0x52,
                        Name = "SetSubWindowReqMagatamaMenuOn",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x53,
                        Name = "DisablePsyMenu",
                        ParamCount = 0
                    },
                       new Opcode()
                    {
                        Code = 0x54,
                        Name = "SetLifeGauge2",
                        ParamCount = 2
                    },
                     new Opcode()
                    {
                        Code = 0x55,
                        Name = "Op_55",
                        ParamCount = 1
                    },
                     new Opcode()
                    {
                        Code = 0x56,
                        Name = "Op_56",
                        ParamCount = 0
                    },
                      new Opcode()
                    {
                        Code = 0x57,
                        Name = "Op_57",
                        ParamCount = 1
                    },
                     new Opcode()
                    {
                        Code = 0x58,
                        Name = "PsylockDispResetStatic",
                        ParamCount = 0
                    },
                      new Opcode()
                    {
                        Code = 0x59,
                        Name = "Op_59",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x5A,
                        Name = "Op_5A",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x5B,
                        Name = "TanteiMenuRecov",
                        ParamCount = 2
                    },
                      new Opcode()
                    {
                        Code = 0x5C,
                        Name = "MosaicRun",
                        ParamCount = 3
                    },
                       new Opcode()
                    {
                        Code = 0x5D,
                        Name = "SetTextFlag",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x5E,
                        Name = "Op_5E",
                        ParamCount = 0
                    },
                     new Opcode()
                    {
                        Code = 0x5F,
                        Name = "MonochromeSet",
                        ParamCount = 3
                    },
                      new Opcode()
                    {
                        Code = 0x60,
                        Name = "Op_60",
                        ParamCount = 4
                    },
                     new Opcode()
                    {
                        Code = 0x61,
                        Name = "Op_61",
                        ParamCount = 3
                    },
                      new Opcode()
                    {
                        Code = 0x62,
                        Name = "PsylockToNormalBackground",
                        ParamCount = 0
                    },
                      new Opcode()
                    {
                        Code = 0x63,
                        Name = "PsylockRedisp",
                        ParamCount = 0
                    },
                     new Opcode()
                    {
                        Code = 0x64,
                        Name = "Op_64",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x65,
                        Name = "SetBackgroundParts",
                        ParamCount = 2
                    },
                     new Opcode()
                    {
                        Code = 0x66,
                        Name = "Op_66",
                        ParamCount = 3
                    },
                     new Opcode()
                    {
                        Code = 0x67,
                        Name = "MessageInit",
                        ParamCount = 0
                    },
                     new Opcode()
                    {
                        Code = 0x68,
                        Name = "Op_68",
                        ParamCount = 0
                    },
                     new Opcode()
                    {
                        Code = 0x69,
                        Name = "Op_69",
                        ParamCount = 2
                    },
                     new Opcode()
                    {
                        Code = 0x6A,
                        Name = "LoadScenario",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x6B,
                        Name = "Op_6B",
                        ParamCount = 3
                    },
                      new Opcode()
                    {
                        Code = 0x6C,
                        Name = "Op_6C",
                        ParamCount = 0
                    },
                      new Opcode()
                    {
                        Code = 0x6D,
                        Name = "Op_6D",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x6E,
                        Name = "SetStatusThreeLine",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x6F,
                        Name = "SetBkEndMess",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x70,
                        Name = "Op_70",
                        ParamCount = 0
                    },
                       new Opcode()
                    {
                        Code = 0x71,
                        Name = "Op_71",
                        ParamCount = 3
                    },
                        new Opcode()
                    {
                        Code = 0x72,
                        Name = "Op_72",
                        ParamCount = 0
                    },
                       new Opcode()
                    {
                        Code = 0x73,
                        Name = "Op_73",
                        ParamCount = 0
                    },
                       new Opcode()
                    {
                        Code = 0x74,
                        Name = "Op_74",
                        ParamCount = 2
                    },
                      new Opcode()
                    {
                        Code = 0x75,
                        Name = "SetVideo",
                        ParamCount = 4
                    },
                      new Opcode()
                    {
                        Code = 0x76,
                        Name = "Op_76",
                        ParamCount = 2
                    },
                       new Opcode()
                    {
                        Code = 0x77,
                        Name = "FadeOutSE",
                        ParamCount = 2
                    },
                      new Opcode()
                    {
                        Code = 0x78,
                        Name = "Op_78",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x79,
                        Name = "Op_79",
                        ParamCount = 0
                    },
                      new Opcode()
                    {
                        Code = 0x7A,
                        Name = "Op_7A",
                        ParamCount = 1
                    },
                      new Opcode()
                    {
                        Code = 0x7B,
                        Name = "Op_7B",
                        ParamCount = 2
                    },
                       new Opcode()
                    {
                        Code = 0x7C,
                        Name = "GS2UpdateSc3Opening",
                        ParamCount = 0
                    },
                      new Opcode()
                    {
                        Code = 0x7D,
                        Name = "GS2HanabiraMove",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x7E,
                        Name = "GS2SpotlightMoveFocus",
                        ParamCount = 1
                    },
                       new Opcode()
                    {
                        Code = 0x7F,
                        Name = "DrawIconText",
                        ParamCount = 1
                    },
                };
            }
        }

        /// <summary>
        /// One decoded message: its opcode, its parameter values and the text built for it. The
        /// dump methods read Code and Params and append marker lines to Text.
        /// </summary>
        public class MessageDetail
        {
            /// <summary>
            /// The dump methods compare this against 0x35, 0x36 and 0x78 to choose which messages
            /// they process.
            /// </summary>
            public ushort Code { get; set; }
            /// <summary>
            /// Parameter values in order. Code35_Dump reads the first, the second and the last;
            /// Code36_78_Dump reads only the first. FirstOrDefault and LastOrDefault give 0 on an
            /// empty array, but Params[1] needs at least two values.
            /// </summary>
            public int[] Params { get; set; }
            /// <summary>
            /// The dump methods extend this by appending "\r\n" and a marker call, keeping the
            /// earlier content in front.
            /// </summary>
            public string Text { get; set; }
        }

        /// <summary>
        /// One label entry: the block and message it points at, plus its header offset.
        /// Code36_78_Dump uses the first two to find the message to mark. Both dump methods match
        /// OffsetHeader against a value computed from a message parameter.
        /// </summary>
        public class LabelOffset
        {
            /// <summary>
            /// Compared with currentBlock in Code36_78_Dump, so only labels of the block being
            /// processed get marked.
            /// </summary>
            public ushort BlockMessageId { get; set; }
            /// <summary>
            /// Widened to long and used as the key into the message dictionary. It must name an
            /// existing message, or Code36_78_Dump throws.
            /// </summary>
            public ushort MessageOffset { get; set; }
            /// <summary>
            /// Matched against (n + 1) * 4, where n is a message parameter. Parameter 0 matches
            /// OffsetHeader 4, and parameter 5 matches 24.
            /// </summary>
            public uint OffsetHeader { get; set; }

            /// <summary>
            /// Packs both ids into one 32-bit value, with the block in the high half.
            /// BlockMessageId 3 and MessageOffset 0x10 give 0x00030010, which is 196624. The cast
            /// to uint happens before the shift, and &lt;&lt; binds tighter than |, so the shift
            /// needs no parentheses.
            /// </summary>
            public uint Num => (uint)BlockMessageId << 16 | MessageOffset;
        }

        /// <summary>
        /// Resolves the last parameter of each 0x35 message. When bit 0x80 of the first parameter
        /// is clear, the last parameter is a dictionary key, and that message gets a MarkPos35
        /// line. When the bit is set, the last parameter is a label number that must match a
        /// LabelOffset. The method throws if either lookup fails, and it only reads labelOffsets.
        /// </summary>
        public static void Code35_Dump(ref Dictionary<long, MessageDetail> dictBlockMessage, List<LabelOffset> labelOffsets)
        {
            // ToList fixes the set of 0x35 messages before any Text changes. The loop never adds
            // or removes keys.
            var code35Messages = dictBlockMessage.Where(w => w.Value.Code == 0x35).ToList();
            // Runs in the dictionary's enumeration order. That order decides how MarkPos35 lines
            // stack up when several 0x35 messages share one target.
            foreach (KeyValuePair<long, MessageDetail> kvp in code35Messages)
            {
                // The last parameter, or 0 if Params is empty. With the two parameters the table
                // gives 0x35, this is Params[1].
                long targetKey = kvp.Value.Params.LastOrDefault();
                // Only bit 0x80 is kept, so labelBit is either 0 or 128. First() throws on an empty
                // Params array, unlike the LastOrDefault calls around it.
                int labelBit = kvp.Value.Params.First() & 0x80;
                // Three cases: bit clear and key present marks the target; bit clear and key
                // absent throws; bit set goes to the label check, whether or not the key exists.
                if (dictBlockMessage.ContainsKey(targetKey) && labelBit == 0)
                {
                    // d and dictBlockMessage[targetKey] are the same object, so reading Text from
                    // d and writing through the indexer both act on one message.
                    MessageDetail d = dictBlockMessage[targetKey];
                    // Prints the first and second parameters unchanged; bit 0x80 is clear here.
                    // For example, Params {3, 12} with a message "abc" at key 12 turns that Text
                    // into "abc\r\nMarkPos35(3, 12);". With only one parameter, Params[1] throws
                    // IndexOutOfRangeException.
                    string newMesg = $"{d.Text}\r\n" + $"MarkPos35({kvp.Value.Params[0]}, {kvp.Value.Params[1]});";
                    // Sets the property on the stored object and adds no key, so the snapshot in
                    // code35Messages stays in step with the dictionary.
                    dictBlockMessage[targetKey].Text = newMesg;
                }
                else if(!dictBlockMessage.ContainsKey(targetKey) && labelBit == 0)
                    throw new Exception("Cannot find idx message!");
                else
                {
                    // Maps label number n to n * 4 + 4, which is the same as (n + 1) * 4 in
                    // Code36_78_Dump; n = 5 gives 24. The result is an int, so a negative n gives
                    // a negative value that never equals a uint OffsetHeader.
                    int offsetHeader = (kvp.Value.Params.LastOrDefault() * 4) + 4;
                    // Searches the whole list, not only one block. This branch only validates: a
                    // found label changes nothing, and a missing one throws.
                    var label35 = labelOffsets.FirstOrDefault(q => q.OffsetHeader == offsetHeader);
                    if (label35 is null)
                    {
                        // Stops the whole pass at the first unmatched label. 0x35 messages
                        // processed earlier keep the MarkPos35 lines already appended.
                        throw new Exception("Trophy flag. Cannot find label message!");
                    }
                }
            }
        }

        /// <summary>
        /// Works on one block in two stages. First, each label whose BlockMessageId equals
        /// currentBlock appends a MarkLabel36 or MarkLabel78 line to the message at its
        /// MessageOffset. Second, each 0x36 or 0x78 message in the dictionary is checked for a
        /// matching OffsetHeader anywhere in labelOffsets. The method throws at the first label
        /// that points at a missing message, or the first jump with no label.
        /// </summary>
        public static void Code36_78_Dump(ref Dictionary<long, MessageDetail> dictBlockMessage, List<LabelOffset> labelOffsets, int currentBlock)
        {
            // Process labels
            var jumpMessages = dictBlockMessage.Where(w => w.Value.Code == 0x36 ||
                                                    w.Value.Code == 0x78).ToList();
            // currentBlock is an int compared with a ushort. A value below 0 or above 65535
            // matches no label, and the marking stage then does nothing.
            foreach (var kvp in labelOffsets.Where(q => q.BlockMessageId == currentBlock))
            {
                // Widened to long to match the dictionary's key type. A MessageOffset of 0x20
                // looks up key 32.
                long idxKey = kvp.MessageOffset;
                // TryGetValue checks the key and returns the message in d in one call. On a
                // missing key it throws, reporting the label's block and header so the label can
                // be found.
                if (!dictBlockMessage.TryGetValue(idxKey, out MessageDetail? d))
                {
                    throw new Exception($"Cannot set label! Pointer to message is null. Label block message: {kvp.BlockMessageId}, Label offset header: {kvp.OffsetHeader}");
                }
                // The suffix comes from the Code of the message the label points at, not from the
                // jump that uses it. A target with Code 0x36 gives "36"; any other code, including
                // one that is neither 0x36 nor 0x78, gives "78".
                string label_opcode = dictBlockMessage[idxKey].Code == 0x36 ? "36" : "78";
                // For example, a label with OffsetHeader 24, BlockMessageId 2 and MessageOffset
                // 32, on a message with Code 0x36 and Text "abc", gives "abc\r\nMarkLabel36(24, 2,
                // 32);". When several labels point at one message, each appends its own line.
                string newMesg = $"{d.Text}\r\n" +
                                     $"MarkLabel{label_opcode}({kvp.OffsetHeader}, {kvp.BlockMessageId}, {idxKey});";
                // Same object as d. Setting its Text leaves the dictionary's keys unchanged, so
                // jumpMessages stays valid.
                dictBlockMessage[idxKey].Text = newMesg;
            }

            // Runs after the marking stage but only reads. It adds nothing to Text and only stops
            // the pass when a jump has no label.
            foreach (KeyValuePair<long, MessageDetail> kvp in jumpMessages)
            {
                // The first parameter is cast to ushort before 1 is added, so only its low 16 bits
                // count. A value of 5 gives 24, while -1 becomes 65535 and gives 262144. An empty
                // Params gives 0 and so 4.
                int offsetHeader = ((ushort)kvp.Value.Params.FirstOrDefault() + 1) * 4;
                // Searches all blocks, not only currentBlock, so a jump may resolve to a label
                // from another block.
                var label3678 = labelOffsets.FirstOrDefault(q => q.OffsetHeader == offsetHeader);
                if (label3678 is null)
                {
                    // The message shows the computed header and the opcode in decimal, because
                    // Code is formatted as a ushort: 0x36 appears as 54 and 0x78 as 120.
                    throw new Exception($"Label offset is null. Offset header: {offsetHeader}, Opcode: {kvp.Value.Code}");
                }
            }
        }

    }
}
