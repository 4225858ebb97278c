/*
 * Turns old-format node XML elements into NodeBK records, taking the node type from the Type
 * attribute. For JTP nodes the type comes from the nested JtpType, translated through JTPTypeMap.
 * Every record gets JobID 1 and passes through the AdjustNode delegate found in Context before
 * being yielded.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Beldevo.Brabetra.Backup.Restore46
{
    public class Convert46Node : IConvert46<NodeBK>
    {
        public IKeyedFactory<Type, object> Context { get; set; }

        public IEnumerable<NodeBK> Convert(IEnumerable<XElement> list)
        {
            var adjust = Context.Find<AdjustNode>();
            // Select is deferred: elements are converted, and Manual elements modified, only when
            // the result is enumerated. AdjustNode is looked up once, before that happens.
            return list.Select(e =>
            {
                var id = (int)e.Attribute("NodeID");
                int tp;
                var t = (string)e.Attribute("Type");
                if (t == "JTP")
                {
                    // A JtpType that is missing from JTPTypeMap makes the indexer throw
                    // KeyNotFoundException.
                    tp = (int)e.Element("JtpRef").Attribute("JtpType");
                    tp = JTPTypeMap[tp];
                }
                else switch (t)
                    {
                        case "HotFolder":
                            tp = -1;
                            break;
                        case "OutputHotFolder":
                            tp = -4;
                            break;

                        case "Ganging":
                            tp = 401;
                            break;

                        // The element's Alias and BBox are overwritten here so that the NodeBK
                        // built below reads the new values, e.g. BBox becomes "0 0 0 0".
                        case "Manual":
                            tp = 100;
                            e.SetAttributeValue("Alias", "Imported Pages");
                            e.SetAttributeValue("BBox", "0 0 0 0");
                            break;

                        // Any other Type value, including a missing Type attribute, throws and
                        // stops the conversion.
                        default:
                            throw new Exception("Unknown Node");
                    }

                // Only the exact string "true" gives Status 1; any other value, or no attribute,
                // gives 0.
                var enterhold = ((string)e.Attribute("EnterHold") == "true");
                var nd = new NodeBK()
                {
                    ID = id,
                    NodeID = id,
                    BBox = (string)e.Attribute("BBox"),
                    Alias = (string)e.Attribute("Alias"),
                    JobID = 1,
                    NodeType = tp,
                    Status = enterhold ? 1 : 0,
                };
                return adjust(nd, e);
            });
        }

        /// <summary>
        /// Keys are JtpType values read from the XML, and values are the node types stored. Two
        /// keys can share a value: 17 and 233 both give 25.
        /// </summary>
        public static Dictionary<int, int> JTPTypeMap = new Dictionary<int, int> {
            {-4, -4},
            {-1, -1},

            {1, 14},    //Template
            {2, 100},   //Simple Impose
            {3, 9},     //verify
            {4, 160},   //ColorMan
            {5, 164},   //Match

            {7, 42},    //separation
            {9, 16},

            {12, 41},   //TileInserter
            {13, 44},   //TileInserter
            {14, 166},  //drMarkup
            {15, 47},

            {17, 25},   //EnfocusPackage
            {105, 161}, //LyCo

            {200, 43},  //ExtractJDF
            {206, 20},
            {207, 19},

            {211, 162}, //PDFXRenderer

            {212, 165}, //Contone
            {233, 25},  //IndesignExport

            {254, 17},  //Hot Outfolder
            {251, 17},
        };
    }
}
