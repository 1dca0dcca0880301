/*
 * A legend is a list of colors with captions, built by chained Add calls. aisFormLegend shows it
 * as a fixed tool window of colored labels, placed against the right edge of the primary screen's
 * working area at the given vertical position.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AisModuleCoreUI
{
    /// <summary>
    /// Легенда модуля: цвета и их значения
    /// </summary>
    public class aisLegend
    {
        public List<KeyValuePair<Color, string>> Items { get; } = new List<KeyValuePair<Color, string>>();

        public aisLegend Add(Color color, string text)
        {
            Items.Add(new KeyValuePair<Color, string>(color, text));
            // Returning this allows chaining, as in new aisLegend().Add(Color.Red,
            // "…").Add(Color.Green, "…").
            return this;
        }
    }

    public class aisFormLegend : Form
    {
        public aisFormLegend(string description, aisLegend legend, int y)
        {
            Text = description;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            var list = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            foreach (var item in legend.Items)
                list.Controls.Add(new Label { Text = item.Value, BackColor = item.Key, AutoSize = true });
            Controls.Add(list);
            // The height allows 30 pixels per item plus 10, so 3 items give a 250 by 100 client
            // area.
            ClientSize = new Size(250, 30 * legend.Items.Count + 10);
            // Width is the outer width after ClientSize was set, so the window's right edge lines
            // up with the working area's right edge.
            Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - Width, y);
        }
    }
}
