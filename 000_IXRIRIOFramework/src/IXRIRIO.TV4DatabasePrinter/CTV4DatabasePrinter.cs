using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.CoreObjects;
using IXRIRIO.TroFileManager;
using IXRIRIO.TrovisCommonSIF;
using IXRIRIO.TrovisView4Logic;

namespace IXRIRIO.TV4DatabasePrinter
{
    /// <summary>
    /// Prints parameter trees, directories and views through the print dialog.
    /// </summary>
    public class CTV4DatabasePrinter
    {
        /// <summary>
        /// Prints the tree from a node: the project data, then each directory with its parameters
        /// (image, name, value).
        /// </summary>
        public void print(IBaseDirectoryTreeNode a_node, CTroProjectData a_projectData, CTV4ParameterImageProvider a_imgProvider, TPrintOptions a_options)
        {
            CTV4Directory l_directory = (CTV4Directory)a_node.treeItemDirectory;
            FlowDocument l_document = new FlowDocument();
            l_document.Blocks.Add(new Paragraph(new Bold(new Run(l_directory.database.moduleTitle))) { FontSize = 18 });
            Table l_table = addTable(l_document, 2);
            addRow(l_table, null, CGUIResourceManager.getText("strCustomerName"), a_projectData.customerName);
            addRow(l_table, null, CGUIResourceManager.getText("strPlantName"), a_projectData.plantName);
            addRow(l_table, null, CGUIResourceManager.getText("strComment"), a_projectData.comment);
            addRow(l_table, null, CGUIResourceManager.getText("strLastModifiedTime"), a_projectData.lastModifiedTime.ToString(CultureInfo.CurrentCulture));
            addDirectory(l_document, l_directory, a_imgProvider, true);
            printDocument(l_document, l_directory.name);
        }

        /// <summary>
        /// Prints one directory: its SIF GUI object through the SIF's print contract (or the object
        /// when that is a WPF element), otherwise its parameters under the database's title.
        /// </summary>
        public void print(CTV4Directory a_directory, CTV4BaseDatabase a_database, TPrintOptions a_options)
        {
            object l_sifObject = a_directory.createSIF();
            if (l_sifObject is ISifWPFGui)
            {
                printSif((ISifWPFGui)l_sifObject, a_database);
                return;
            }
            if (l_sifObject is FrameworkElement)
            {
                print((FrameworkElement)l_sifObject, a_database, a_options);
                return;
            }
            FlowDocument l_document = new FlowDocument();
            l_document.Blocks.Add(new Paragraph(new Bold(new Run(a_database.applicationTitle))) { FontSize = 18 });
            addDirectory(l_document, a_directory, CTV4ParameterImageProvider.imgProvider, false);
            printDocument(l_document, a_directory.name);
        }

        /// <summary>
        /// Prints a view, fitted to the printable area.
        /// </summary>
        public void print(FrameworkElement a_element, CTV4BaseDatabase a_database, TPrintOptions a_options)
        {
            PrintDialog l_dialog = new PrintDialog();
            if (l_dialog.ShowDialog() != true)
            {
                return;
            }
            a_element.Measure(new Size(l_dialog.PrintableAreaWidth, l_dialog.PrintableAreaHeight));
            a_element.Arrange(new Rect(a_element.DesiredSize));
            l_dialog.PrintVisual(a_element, a_database.applicationTitle);
        }

        /// <summary>
        /// Prints a SIF page with its data core initialised: the SIF draws into a visual of its
        /// minimum print size, which is printed; a zero size prints nothing.
        /// </summary>
        private static void printSif(ISifWPFGui a_sif, CTV4BaseDatabase a_database)
        {
            a_sif.getGuiObject(a_database);
            Size l_size = (Size)a_sif.getMinPrintSize();
            if (l_size.Width <= 0 || l_size.Height <= 0)
            {
                return;
            }
            DrawingVisual l_visual = new DrawingVisual();
            using (DrawingContext l_graphics = l_visual.RenderOpen())
            {
                a_sif.print(l_graphics, new Rect(l_size));
            }
            PrintDialog l_dialog = new PrintDialog();
            if (l_dialog.ShowDialog() == true)
            {
                l_dialog.PrintVisual(l_visual, a_database.applicationTitle);
            }
        }

        /// <summary>
        /// Adds a directory's heading and parameters, and its sub-directories when a_bDeep.
        /// </summary>
        private static void addDirectory(FlowDocument a_document, CTV4Directory a_directory, CTV4ParameterImageProvider a_imgProvider, bool a_bDeep)
        {
            a_document.Blocks.Add(new Paragraph(new Bold(new Run(a_directory.name))) { FontSize = 14, Margin = new Thickness(0, 12, 0, 4) });
            if (a_directory.parameters.Count > 0)
            {
                Table l_table = addTable(a_document, 3);
                l_table.Columns[0].Width = new GridLength(20);
                foreach (CTV4Parameter l_parameter in a_directory.parameters)
                {
                    ImageSource l_image = a_imgProvider.getImage(l_parameter);
                    addRow(l_table, l_image == null ? null : new Image() { Source = l_image, Width = 12, Height = 12 }, l_parameter.name, l_parameter.Value);
                }
            }
            if (a_bDeep)
            {
                foreach (CTV4Directory l_directory in a_directory.directories)
                {
                    addDirectory(a_document, l_directory, a_imgProvider, true);
                }
            }
        }

        /// <summary>
        /// Adds a table of a_nColumns columns.
        /// </summary>
        private static Table addTable(FlowDocument a_document, int a_nColumns)
        {
            Table l_table = new Table() { CellSpacing = 2 };
            for (int i = 0; i < a_nColumns; i++)
            {
                l_table.Columns.Add(new TableColumn());
            }
            l_table.RowGroups.Add(new TableRowGroup());
            a_document.Blocks.Add(l_table);
            return l_table;
        }

        /// <summary>
        /// Adds a row: an image column when a table has three, then name and value.
        /// </summary>
        private static void addRow(Table a_table, UIElement a_image, string a_strName, string a_strValue)
        {
            TableRow l_row = new TableRow();
            if (a_table.Columns.Count == 3)
            {
                l_row.Cells.Add(a_image == null ? new TableCell() : new TableCell(new BlockUIContainer(a_image)));
            }
            l_row.Cells.Add(new TableCell(new Paragraph(new Run(a_strName))));
            l_row.Cells.Add(new TableCell(new Paragraph(new Run(a_strValue ?? ""))));
            a_table.RowGroups[0].Rows.Add(l_row);
        }

        /// <summary>
        /// Prints a document on the printer the user chooses.
        /// </summary>
        private static void printDocument(FlowDocument a_document, string a_strTitle)
        {
            PrintDialog l_dialog = new PrintDialog();
            if (l_dialog.ShowDialog() != true)
            {
                return;
            }
            a_document.PageWidth = l_dialog.PrintableAreaWidth;
            a_document.PageHeight = l_dialog.PrintableAreaHeight;
            a_document.ColumnWidth = l_dialog.PrintableAreaWidth;
            a_document.PagePadding = new Thickness(50);
            l_dialog.PrintDocument(((IDocumentPaginatorSource)a_document).DocumentPaginator, a_strTitle);
        }
    }
}
