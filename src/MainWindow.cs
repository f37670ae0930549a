/*
 * Builds a character stat sheet from a fixed base plus one inner and up to eight meridians, each
 * read from an XML file chosen in a combo box. The constructor fills the combo boxes with the
 * *.xml names from the Inners and Meridians folders under the working directory, writes the base
 * values to their labels and opens help.html in the web control. An inner choice overwrites the
 * inner fields, while a meridian choice adjusts running meridian totals shared by all slots.
 * Selections and the button end in Sumuj_wszystko, which derives every total from the base, inner
 * and meridian fields and writes it to its label.
 */
using System;
using System.IO;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;

namespace SymWushu
{
    /// <summary>
    /// Logika interakcji dla klasy MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // Zmienne zawierające ścieżki plików
        private string InnerPath = Directory.GetCurrentDirectory() + "\\Inners\\";
        /// <summary>
        /// Both folders are fixed from the working directory when the window is created, and end in
        /// a backslash so a file name taken from a combo box can be appended as it is.
        /// </summary>
        private string MerkaPath = Directory.GetCurrentDirectory() + "\\Meridians\\";

        // Zmienne zbierające wartości dla statystyk bazowy
        private int base_hp = 70;
        private int base_en = 40;
        private int base_brawn = 3;
        private int base_dexterity = 3;
        /// <summary>
        /// Base breath and spirit also reach the energy total through the labels Hajime fills, not
        /// only through these fields.
        /// </summary>
        private int base_breath = 3;
        private int base_spirit = 3;
        private int base_stamina = 3;
        private int base_blockrating = 50;
        private int base_intparry = 50;

        // Zmienne zbierające wartości dla statystyk innerów
        private int inner_hp;
        /// <summary>
        /// Inner values are overwritten, not accumulated, by each inner selection, and stay zero
        /// until one is made.
        /// </summary>
        private int inner_en;
        private int inner_brawn;
        private int inner_dexterity;
        private int inner_breath;
        private int inner_spirit;
        private int inner_stamina;
        private int inner_mpe;
        private int inner_isd;
        private int inner_maxlvl;

        // Zmienne zbierające wartości dla statystyk merak
        private int merka_hp;
        /// <summary>
        /// Meridian values are running totals for all slots together: a file chosen in two slots is
        /// counted twice, and a slot change subtracts the old file before adding the new one.
        /// </summary>
        private int merka_en;
        private int merka_brawn;
        private int merka_dexterity;
        private int merka_breath;
        private int merka_spirit;
        private int merka_stamina;
        private int merka_evade;
        private int merka_resilience;
        private int merka_mele;
        private int merka_extattacc;
        private int merka_extattch;
        private int merka_ranged;
        private int merka_intattdmg;
        private int merka_intattacc;
        private int merka_intattch;
        private int merka_isdhard;
        private int merka_isdsoft;
        private int merka_isdyang;
        private int merka_isdyin;
        private int merka_ignoreisd;
        private int merka_ignoreend;
        private int merka_intparry;

        // Zmienne zbierające wartości dla statystyk z artów
        private int art_hp;
        private int art_en;
        private int art_brawn;
        private int art_dexterity;
        private int art_breath;
        private int art_spirit;
        private int art_stamina;
        private int art_maxlvl;

        // Zmienne zbierające wartości dla sum statystyk postaci
        private int suma_hp;
        private int suma_en;
        private int suma_brawn;
        private int suma_dexterity;
        private int suma_breath;
        private int suma_spirit;
        private int suma_stamina;
        private int suma_evade;
        private int suma_mpe;
        private int suma_isd;
        private int suma_blockrating;
        private int suma_extdef;
        private int suma_mele;
        private int suma_extattacc;
        private int suma_extattch;
        private int suma_ranged;
        private int suma_intattdmg;
        private int suma_intattacc;
        private int suma_intattch;
        private int suma_parryend;
        private int suma_isdhard;
        private int suma_isdyang;
        private int suma_isdyin;
        private int suma_isdsoft;
        private int suma_intparry;
        /// <summary>
        /// Resilience is a double because half of the summed stamina is added, so an odd stamina
        /// leaves a .5.
        /// </summary>
        private double suma_resilience;


        public MainWindow()
        {
            InitializeComponent();

            // Adding items does not select one, so no selection handler or recalculation runs
            // while the lists are filled; a missing Inners or Meridians folder makes GetFiles
            // throw here and the window is not built.
            Ladowanie_innerow();
            Ladowanie_merek();
            // Hajime fills the base labels that Sumuj_wszystko later parses for breath and spirit,
            // so it has to run before the first recalculation.
            Hajime();
        }

        private void Hajime()
        {
            // The help page is loaded from help.html in the working directory through a file URI.
            web.Navigate(new Uri("file:///" + Directory.GetCurrentDirectory() + "/help.html"));

            Base_hp.Content = base_hp;
            Base_en.Content = base_en;
            Base_brawn.Content = base_brawn;
            Base_dexterity.Content = base_dexterity;
            Base_breath.Content = base_breath;
            Base_spirit.Content = base_spirit;
            Base_stamina.Content = base_stamina;
            Base_blockrating.Content = base_blockrating;
            Base_intparry.Content = base_intparry;
        }

        /// <summary>
        /// Recomputes and redraws every total from the current fields without reading any file
        /// again.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Sumuj_wszystko();
        }

        private void Ladowanie_innerow()
        {
            // Only file names go into the list; the folder path is put back in front when a file
            // is opened, so the chosen files must stay in this folder.
            DirectoryInfo d = new DirectoryInfo(InnerPath);
            FileInfo[] Files = d.GetFiles("*.xml");

            foreach (FileInfo file in Files)
            {
                Inner_sel.Items.Add(file.Name);
            }
        }

        private void Ladowanie_merek()
        {
            DirectoryInfo d = new DirectoryInfo(MerkaPath);
            FileInfo[] Files = d.GetFiles("*.xml");

            // Every meridian slot gets the same list in the same order, so any file can sit in
            // several slots at once.
            foreach (FileInfo file in Files)
            {
                Merka1_sel.Items.Add(file.Name);
                Merka2_sel.Items.Add(file.Name);
                Merka3_sel.Items.Add(file.Name);
                Merka4_sel.Items.Add(file.Name);
                Merka5_sel.Items.Add(file.Name);
                Merka6_sel.Items.Add(file.Name);
                Merka7_sel.Items.Add(file.Name);
                Merka8_sel.Items.Add(file.Name);
            }
        }

        private void Merka1_sel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;

            // All eight meridian combo boxes share this handler, so the file is taken from the
            // sender rather than from a named combo box.
            // The file that leaves this slot is read first and its values are taken off (znak -1),
            // then the chosen file is read and its values are added (znak 1).
            for (int znak = e.RemovedItems.Count > 0 ? -1 : 1; znak <= 1; znak += 2)
            {
                // On the subtracting pass the path comes from the item that left the slot, on the
                // adding pass from the new selection. Example: a slot going from a file with
                // Merka_hp 10 to one with 4 takes merka_hp from 10 to 0, then to 4. A first choice
                // in a slot has no removed item, so only the adding pass runs.
                XPathDocument doc = new XPathDocument(MerkaPath + (znak < 0 ? e.RemovedItems[0] : combo.SelectedItem));
                XPathNavigator nav = doc.CreateNavigator();

                // Compile a standard XPath expression
                XPathExpression expr;
                // Selects the root element named Merka; a file with another root yields no nodes,
                // and that pass then changes nothing.
                expr = nav.Compile("Merka");
                XPathNodeIterator iterator = nav.Select(expr);

                // Iterate on the node set
                foreach (XPathNavigator nav2 in iterator)
                {
                    // The file's values are added onto the meridian totals, or taken off them for the
                    // file that left the slot. An element missing from the file leaves its total
                    // unchanged, and a value that is not an integer makes int.Parse throw.
                    merka_hp = nav2.SelectSingleNode("Merka_hp") == null ? merka_hp : merka_hp + znak * int.Parse(nav2.SelectSingleNode("Merka_hp").Value);
                    merka_en = nav2.SelectSingleNode("Merka_en") == null ? merka_en : merka_en + znak * int.Parse(nav2.SelectSingleNode("Merka_en").Value);
                    merka_evade = nav2.SelectSingleNode("Merka_evade") == null ? merka_evade : merka_evade + znak * int.Parse(nav2.SelectSingleNode("Merka_evade").Value);
                    merka_brawn = nav2.SelectSingleNode("Merka_brawn") == null ? merka_brawn : merka_brawn + znak * int.Parse(nav2.SelectSingleNode("Merka_brawn").Value);
                    merka_dexterity = nav2.SelectSingleNode("Merka_dexterity") == null ? merka_dexterity : merka_dexterity + znak * int.Parse(nav2.SelectSingleNode("Merka_dexterity").Value);
                    merka_breath = nav2.SelectSingleNode("Merka_breath") == null ? merka_breath : merka_breath + znak * int.Parse(nav2.SelectSingleNode("Merka_breath").Value);
                    merka_spirit = nav2.SelectSingleNode("Merka_spirit") == null ? merka_spirit : merka_spirit + znak * int.Parse(nav2.SelectSingleNode("Merka_spirit").Value);
                    merka_stamina = nav2.SelectSingleNode("Merka_stamina") == null ? merka_stamina : merka_stamina + znak * int.Parse(nav2.SelectSingleNode("Merka_stamina").Value);
                    merka_extattacc = nav2.SelectSingleNode("Merka_extattacc") == null ? merka_extattacc : merka_extattacc + znak * int.Parse(nav2.SelectSingleNode("Merka_extattacc").Value);
                    merka_extattch = nav2.SelectSingleNode("Merka_extattch") == null ? merka_extattch : merka_extattch + znak * int.Parse(nav2.SelectSingleNode("Merka_extattch").Value);
                    merka_mele = nav2.SelectSingleNode("Merka_mele") == null ? merka_mele : merka_mele + znak * int.Parse(nav2.SelectSingleNode("Merka_mele").Value);
                    merka_ranged = nav2.SelectSingleNode("Merka_ranged") == null ? merka_ranged : merka_ranged + znak * int.Parse(nav2.SelectSingleNode("Merka_ranged").Value);
                    merka_resilience = nav2.SelectSingleNode("Merka_resilience") == null ? merka_resilience : merka_resilience + znak * int.Parse(nav2.SelectSingleNode("Merka_resilience").Value);
                    merka_intattacc = nav2.SelectSingleNode("Merka_intattacc") == null ? merka_intattacc : merka_intattacc + znak * int.Parse(nav2.SelectSingleNode("Merka_intattacc").Value);
                    merka_intattch = nav2.SelectSingleNode("Merka_intattch") == null ? merka_intattch : merka_intattch + znak * int.Parse(nav2.SelectSingleNode("Merka_intattch").Value);
                    merka_intattdmg = nav2.SelectSingleNode("Merka_intattdmg") == null ? merka_intattdmg : merka_intattdmg + znak * int.Parse(nav2.SelectSingleNode("Merka_intattdmg").Value);
                    merka_isdhard = nav2.SelectSingleNode("Merka_isdhard") == null ? merka_isdhard : merka_isdhard + znak * int.Parse(nav2.SelectSingleNode("Merka_isdhard").Value);
                    merka_isdsoft = nav2.SelectSingleNode("Merka_isdsoft") == null ? merka_isdsoft : merka_isdsoft + znak * int.Parse(nav2.SelectSingleNode("Merka_isdsoft").Value);
                    merka_isdyang = nav2.SelectSingleNode("Merka_isdyang") == null ? merka_isdyang : merka_isdyang + znak * int.Parse(nav2.SelectSingleNode("Merka_isdyang").Value);
                    merka_isdyin = nav2.SelectSingleNode("Merka_isdyin") == null ? merka_isdyin : merka_isdyin + znak * int.Parse(nav2.SelectSingleNode("Merka_isdyin").Value);
                    merka_ignoreisd = nav2.SelectSingleNode("Merka_ignoreisd") == null ? merka_ignoreisd : merka_ignoreisd + znak * int.Parse(nav2.SelectSingleNode("Merka_ignoreisd").Value);
                    merka_ignoreend = nav2.SelectSingleNode("Merka_ignoreend") == null ? merka_ignoreend : merka_ignoreend + znak * int.Parse(nav2.SelectSingleNode("Merka_ignoreend").Value);
                    // The intparry total is fed by the Merka_diff element, not by an element named
                    // after the field.
                    merka_intparry = nav2.SelectSingleNode("Merka_diff") == null ? merka_intparry : merka_intparry + znak * int.Parse(nav2.SelectSingleNode("Merka_diff").Value);

                    // The labels are written on each pass, so after a swap they end on the totals
                    // with the new file added.
                    Merka_hp.Content = merka_hp;
                    Merka_en.Content = merka_en;
                    Merka_evade.Content = merka_evade;
                    Merka_brawn.Content = merka_brawn;
                    Merka_dexterity.Content = merka_dexterity;
                    Merka_breath.Content = merka_breath;
                    Merka_spirit.Content = merka_spirit;
                    Merka_stamina.Content = merka_stamina;
                    Merka_extattacc.Content = merka_extattacc;
                    Merka_extattch.Content = merka_extattch;
                    Merka_mele.Content = merka_mele;
                    Merka_ranged.Content = merka_ranged;
                    Merka_resilience.Content = merka_resilience;
                    Merka_intattacc.Content = merka_intattacc;
                    Merka_intattch.Content = merka_intattch;
                    Merka_intattdmg.Content = merka_intattdmg;
                    Merka_intparry.Content = merka_intparry;
                }
            }

            // Recalculation runs once after both passes, so the totals never show the state with
            // the old file taken off and the new one not yet added.
            Sumuj_wszystko();
        }

        private void Inner_sel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The file is opened from disk again on every selection, from the folder path joined
            // with the selected name.
            XPathDocument doc = new XPathDocument(InnerPath + Inner_sel.SelectedItem);
            XPathNavigator nav = doc.CreateNavigator();

            // Compile a standard XPath expression
            XPathExpression expr;
            expr = nav.Compile("Inner");
            XPathNodeIterator iterator = nav.Select(expr);

            // Iterate on the node set
            foreach (XPathNavigator nav2 in iterator)
            {
                // Every element here is required: SelectSingleNode returns null for a missing one,
                // so reading Value throws, and int.Parse throws on text that is not an integer.
                // Fields assigned before the failing line keep their new values.
                inner_hp = int.Parse(nav2.SelectSingleNode("Inner_hp").Value);
                inner_en = int.Parse(nav2.SelectSingleNode("Inner_en").Value);
                inner_brawn = int.Parse(nav2.SelectSingleNode("Inner_brawn").Value);
                inner_dexterity = int.Parse(nav2.SelectSingleNode("Inner_dexterity").Value);
                inner_breath = int.Parse(nav2.SelectSingleNode("Inner_breath").Value);
                inner_spirit = int.Parse(nav2.SelectSingleNode("Inner_spirit").Value);
                inner_stamina = int.Parse(nav2.SelectSingleNode("Inner_stamina").Value);
                // The level comes from the Lvl element and is shown through Text rather than
                // Content. inner_isd is stored but not shown here; it enters the ISD totals in
                // Sumuj_wszystko.
                inner_maxlvl = int.Parse(nav2.SelectSingleNode("Lvl").Value);
                inner_isd = int.Parse(nav2.SelectSingleNode("Inner_isd").Value);
                inner_mpe = int.Parse(nav2.SelectSingleNode("Inner_mpe").Value);

                Inner_att.Content = nav2.SelectSingleNode("Inner_att").Value;
                Inner_sect.Content = nav2.SelectSingleNode("Inner_sect").Value;
                Inner_hp.Content = inner_hp;
                Inner_en.Content = inner_en;
                Inner_brawn.Content = inner_brawn;
                Inner_dexterity.Content = inner_dexterity;
                Inner_breath.Content = inner_breath;
                Inner_spirit.Content = inner_spirit;
                Inner_stamina.Content = inner_stamina;
                Inner_lvl.Text = inner_maxlvl.ToString();
                Inner_mpe.Content = inner_mpe;

                // Recalculation sits inside the loop, so it runs only when the file's root is
                // Inner; otherwise the old inner values remain and nothing is redrawn.
                Sumuj_wszystko();
            }
        }

        /// <summary>
        /// Rebuilds every total in two stages, the five attribute sums first and then the values
        /// derived from them, so the attribute lines must stay above anything that reads them.
        /// Nothing accumulates here, so it gives the same result however often it runs.
        /// </summary>
        private void Sumuj_wszystko()
        {
            suma_brawn = base_brawn + inner_brawn + merka_brawn;
            suma_spirit = base_spirit + inner_spirit + merka_spirit;
            suma_dexterity = base_dexterity + inner_dexterity + merka_dexterity;
            suma_breath = base_breath + inner_breath + merka_breath;
            suma_stamina = base_stamina + inner_stamina + merka_stamina;


            // HP adds two per point of summed brawn and seven per point of summed stamina. With
            // nothing selected: 70 + 2*3 + 7*3 = 97.
            suma_hp = base_hp + inner_hp + merka_hp + 2 * (suma_brawn) + 7 * (suma_stamina) ;
            // Base breath and spirit are parsed from the label contents, so Hajime must have
            // filled those labels before this runs. A null Content would throw here. Energy uses
            // the inner and meridian parts separately rather than the summed breath and spirit.
            // With nothing selected: 40 + 4*3 + 3 = 55.
            suma_en = base_en + inner_en + 4 * inner_breath + 4 * int.Parse(Base_breath.Content.ToString()) + inner_spirit + int.Parse(Base_spirit.Content.ToString()) + merka_en + merka_spirit + 4 * merka_breath;
            suma_evade = suma_dexterity + merka_evade;
            // Half of the summed stamina plus the meridian part; with base stamina only, 3 / 2.0 =
            // 1.5.
            suma_resilience = suma_stamina / 2.0 + merka_resilience;
            // Parry endurance weighs stamina five times as heavily as dexterity and adds inner_mpe
            // directly. With nothing selected: 4*3 + 20*3 + 0 = 72.
            suma_parryend = 4* suma_dexterity + 20* suma_stamina + inner_mpe;

            // External attack pairs brawn with melee and chance, and dexterity with accuracy and
            // ranged, each plus its meridian bonus.
            suma_mele = suma_brawn + merka_mele;
            suma_extattacc = suma_dexterity + merka_extattacc;
            suma_extattch = suma_brawn + merka_extattch;
            suma_ranged = suma_dexterity + merka_ranged;


            // Internal attack uses spirit for accuracy and chance and breath for damage, each plus
            // its meridian bonus.
            suma_intattacc = suma_spirit + merka_intattacc;
            suma_intattdmg = suma_breath + merka_intattdmg;
            suma_intattch = suma_spirit + merka_intattch;
            // A fifth of the summed spirit is rounded to a whole number and added to the inner
            // ISD; spirit 3 gives 0.6, rounded to 1, and spirit 8 gives 1.6, rounded to 2. The
            // four ISD kinds below share this base and differ only by their meridian bonus.
            suma_isd = inner_isd + (int)Math.Round(suma_spirit * 0.2, 0, MidpointRounding.AwayFromZero);
            suma_isdhard = suma_isd + merka_isdhard;
            suma_isdsoft = suma_isd + merka_isdsoft;
            suma_isdyang = suma_isd + merka_isdyang;
            suma_isdyin = suma_isd + merka_isdyin;

            // Internal parry takes no attribute: it is the base 50 plus the meridian total read
            // from Merka_diff.
            suma_intparry = base_intparry + merka_intparry;


            ////////////////////////////////////////////////////////////////////////////////WYSWIETLANIE///////////////////////////////////////////////


            Suma_brawn.Content = suma_brawn;
            Suma_spirit.Content = suma_spirit;
            Suma_dexterity.Content = suma_dexterity;
            Suma_breath.Content = suma_breath;
            Suma_stamina.Content = suma_stamina;

            Suma_hp.Content = suma_hp;
            // The tooltip's brawn and stamina parts use base and inner values only, so with
            // meridians chosen they need not add up to the total shown.
            Suma_hp.ToolTip = "Baza: "+base_hp+ ", Inner: " + inner_hp + ", Brawn: " + (2*inner_brawn + 2*base_brawn).ToString() + ", Stamina: " + (7 * inner_stamina + 7*base_stamina).ToString() ;

            Suma_en.Content = suma_en;
            Suma_evade.Content = suma_evade;
            // A resilience with a fraction is shown 0.5 higher, so 1.5 is shown as 2, while whole
            // values are shown as they are.
            Suma_resilience.Content = (suma_resilience % 1 == 0 ? suma_resilience : suma_resilience + 0.5);
            Suma_parryend.Content = suma_parryend;

            Suma_mele.Content = suma_mele;
            Suma_extattacc.Content = suma_extattacc;
            Suma_extattch.Content = suma_extattch;
            Suma_ranged.Content = suma_ranged;

            Suma_intattacc.Content = suma_intattacc;
            Suma_intattdmg.Content = suma_intattdmg;
            Suma_intattch.Content = suma_intattch;
            Suma_isdhard.Content = suma_isdhard;
            Suma_isdsoft.Content = suma_isdsoft;
            Suma_isdyang.Content = suma_isdyang;
            Suma_isdyin.Content = suma_isdyin;

            Suma_intparry.Content = suma_intparry;
        }
    }
}
