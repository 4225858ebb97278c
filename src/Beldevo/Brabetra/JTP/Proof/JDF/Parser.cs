/*
 * Loads an XML transfer-curve file and maps each TransferCurve element's Separation attribute to
 * its control points as floats.
 */
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace Beldevo.Brabetra.JTP.Proof.JDF
{
    public static class ParseColorTune
    {
        public static Dictionary<string, float[]> Parse(string pcrvFile)
        {
            var doc = new XmlDocument();
            // With no resolver, external entities and DTDs are not fetched while loading.
            doc.XmlResolver = null;
            doc.Load(pcrvFile);
            var tcNodes = doc.DocumentElement.SelectNodes("./TransferCurveSet/TransferCurve");
            // ToDictionary throws if two curves share a Separation name.
            return tcNodes.Cast<XmlElement>().ToDictionary(e => e.GetAttribute("Separation"), e => {
                // Splits on both spaces and commas, so "0,0 100,100" gives 0, 0, 100, 100.
                var points = e.GetAttribute("UICtrlPoints").Split(new[] { ' ', ',' });
                return points.Select(s => {
                    float r;
                    // A token that does not parse, such as an empty one from two separators in a
                    // row, leaves 0.
                    float.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out r);
                    return r;
                }).ToArray();
            });
        }
    }
}
