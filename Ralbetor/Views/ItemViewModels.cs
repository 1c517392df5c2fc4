/*
 * Holds a fixed, searchable catalogue of titled entries, each with two PDF links, and exposes a
 * filtered view of it for data binding. The constructor fills Items, copies it into FilteredItems,
 * wires up the filter command, and marks each entry as downloaded if a matching PDF exists in the
 * app cache directory. Setting SearchQuery, or executing FilterItemsCommand, rebuilds
 * FilteredItems from Items using a substring match that ignores case and accents, with
 * RemoveDiacritics applied to both the query and every name. Both collections hold the same entry
 * objects, so a change to an entry shows through either one. The filter replaces FilteredItems as
 * a whole and announces the change through PropertyChanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Ralbetor.Views
{
    /// <summary>
    /// View model behind a searchable list. It implements INotifyPropertyChanged so bindings
    /// refresh whenever one of its three properties is reassigned. It does not subscribe to
    /// CollectionChanged on its own collections. Adding or removing entries in Items therefore does
    /// not reach FilteredItems until the next filter run, which happens only when SearchQuery is
    /// set or FilterItemsCommand executes.
    /// </summary>
    public class ItemViewModels : INotifyPropertyChanged
    {
        /// <summary>
        /// Master list and the only source every filter run reads from. Filtering never adds,
        /// removes or reorders anything here. It is replaced only through the Items setter.
        /// </summary>
        private ObservableCollection<ItemViewModel> items;
        /// <summary>
        /// The subset currently shown. Each filter run builds a fresh instance instead of editing
        /// this one, so code holding an earlier instance will not see later results.
        /// </summary>
        private ObservableCollection<ItemViewModel> filteredItems;
        /// <summary>
        /// Raw text as entered, stored without trimming or case change. Normalisation happens
        /// inside FilterItems on each run. The field is null until first assigned, and FilterItems
        /// treats null like an empty query.
        /// </summary>
        private string searchQuery;

        /// <summary>
        /// Replacing this list notifies bindings but does not rerun the filter. FilteredItems keeps
        /// showing entries from the previous list until SearchQuery is set or the command runs.
        /// </summary>
        public ObservableCollection<ItemViewModel> Items
        {
            // Returns the field itself, so callers can add or remove entries in place. That
            // changes the source for the next filter but raises no notification from this class.
            get { return items; }
            // There is no equality check: assigning the same instance again still raises a
            // notification.
            set
            {
                // The new list is stored before the notification, so handlers reading Items during
                // the event already get the new value.
                items = value;
                // The name is passed as a literal and must match the property name exactly for
                // bindings to react. Because it is explicit, the CallerMemberName default is not
                // used here.
                OnPropertyChanged("Items");
            }
        }

        /// <summary>
        /// The collection a view is expected to bind to for display. It is replaced wholesale on
        /// every filter run rather than edited, so a view must follow this property's change
        /// notification, not collection-change events on an old instance.
        /// </summary>
        public ObservableCollection<ItemViewModel> FilteredItems
        {
            // Returns the last collection built by FilterItems, or the initial copy made in the
            // constructor.
            get { return filteredItems; }
            // FilterItems is the main writer of this setter, but outside code can also assign it.
            // The next filter run will overwrite whatever was assigned.
            set
            {
                // Stored before notifying, so a handler that reads FilteredItems gets the new
                // collection.
                filteredItems = value;
                // Raised on every assignment, including each filter run, even when the new
                // collection has the same contents as the old one.
                OnPropertyChanged("FilteredItems");
            }
        }

        /// <summary>
        /// Every assignment triggers a full filter pass, whether the text changed or not and
        /// including null. One typed character therefore costs a scan of every entry in Items.
        /// </summary>
        public string SearchQuery
        {
            // Returns exactly what was last assigned; FilterItems reads this getter to get the
            // current query.
            get { return searchQuery; }
            // Order inside this setter matters: store, then filter, then notify.
            set
            {
                // The field must be stored before FilterItems runs, because FilterItems reads the
                // SearchQuery getter. Swapping these two lines would filter with the previous
                // query and leave the list one keystroke behind.
                searchQuery = value;
                // Runs synchronously on the caller's thread. It raises the FilteredItems
                // notification before the SearchQuery notification below.
                FilterItems();
                // Raised last, so any handler reacting to a SearchQuery change already sees the
                // updated FilteredItems.
                OnPropertyChanged("SearchQuery");
            }
        }

        /// <summary>
        /// Lets a view rerun the filter against the current SearchQuery without changing the text,
        /// for example from a search button. It is assigned once in the constructor and has no
        /// can-execute predicate, so it always reports itself as executable.
        /// </summary>
        public ICommand FilterItemsCommand { get; private set; }

        /// <summary>
        /// Builds the fixed catalogue in place. Each entry gets a Name, which is used for display,
        /// for search and for cache file names, plus two links, WebsiteUrl1 and WebsiteUrl2.
        /// FilteredItems then starts as a copy of Items that holds the same entry objects. The
        /// property notifications raised here reach no handler, because none can be attached before
        /// the constructor returns.
        /// </summary>
        public ItemViewModels()
        {
            // Inicializar la lista de elementos
            Items = new ObservableCollection<ItemViewModel>
            {
                new ItemViewModel { Name = "Detección, diagnóstico y tratamiento del trastorno depresivo mayor en la infancia, adolescencia y adultez en el primer y segundo nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-832-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-832-22/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico, tratamiento y prevención de la exacerbación de asma en adultos", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-806-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-806-22/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de las pacientes con tumores anexiales benignos ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-511-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-511-22/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de los trastornos del sueño en el adulto", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-385-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-385-22/ER.pdf" },
                new ItemViewModel { Name = "Tratamiento de dislipidemias en el adulto", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-233-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-233-22/ER.pdf" },
                new ItemViewModel { Name = "Promoción, prescripción y aplicación de métodos anticonceptivos", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-202-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-202-22/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la cetoacidosis diabética y el estado hiperglucémico hiperosmolar en población mayor de 18 años de edad", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-160-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-160-22/ER.pdf" },
                new ItemViewModel { Name = "Detección, diagnóstico y tratamiento del trastorno por déficit de atención e hiperactividad en pediatria  (TDAH) en el primer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-158-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-158-22/ER.pdf" },
                new ItemViewModel { Name = "Prevención primaria, secundaria y rehabilitación cardiaca del Infarto agudo de miocardio en el primer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-152-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-152-22/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento inicial de la enfermedad vascular cerebral isquémica aguda en el segundo y tercer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-S-102-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-S-102-22/ER.pdf" },
                new ItemViewModel { Name = "Atención y cuidados multidisciplinarios en el embarazo", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-028-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-028-22/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y referencia de trastornos por consumo de sustancias en adolescentes y adultos en el primer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-023-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-023-22/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico, tratamiento y pronóstico de la pancreatitis aguda", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-011-22/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-011-22/ER.pdf" },
                new ItemViewModel { Name = "Prevención, abordaje y manejo de bacteriuria asintomática e infección de vias urinarias durante el embarazo", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-831-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-831-21/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y manejo de la depresión prenatal y posparto en el primer y segundo niveles de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-666-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-666-21/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la diabetes mellitus 2 en la persona adulta mayor ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-657-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-657-21/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento del sindrome de apnea obstructiva del sueño en población pediátrica y adulta en el primer y segundo nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-572-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-572-21/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento de la otitis media aguda en la edad pediátrica", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-496-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-496-21/ER.pdf" },
                new ItemViewModel { Name = "Manifestaciones clinicas para la sospecha del abuso fisico en niñas, niños y adolescentes desde el nacimiento hasta los 18 años de edad para los tres niveles de atención de salud ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-400-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-400-21/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento del infarto agudo de miocardio con elevación del segmento ST", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-357-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-357-21/ER.pdf" },
                new ItemViewModel { Name = "Rehabilitación integral de adultos después de un evento vascular cerebral", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-331-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-331-21/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la diabetes mellitus tipo 1 y 2 en paciente pediátrico  en los tres niveles de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-302-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-302-21/ER.pdf" },
                new ItemViewModel { Name = "Rehabilitación interdisciplinaria en personas de 18 a 59 años con amputación de extremidad inferior", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-257-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-257-21/ER.pdf" },
                new ItemViewModel { Name = "Prevención y tratamiento del herpes zóster en el adulto", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-217-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-217-21/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento del sindrome de dificultad respiratoria en el recién nacido prematuro", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-137-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-137-21/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la neumonia bacteriana adquirida en la comunidad en población menor a 18 años", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-120-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-120-21/ER.pdf" },
                new ItemViewModel { Name = "Prevención y manejo de la hemorragia postparto", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-103-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-103-21/ER.pdf" },
                new ItemViewModel { Name = "Promoción, prevención, diagnóstico y tratamiento de la hipertensión arterial en el primer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-076-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-076-21/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la enfermedad pulmonar obstructiva crónica", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-037-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-037-21/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la infección de vias urinarias no complicada en menores de 18 años en el primer y segundo niveles de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-027-21/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-027-21/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento de la enfermedad tromboembólica venosa en la paciente obstétrica", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-544-20/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-544-20/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de las crisis hipertensivas en adultos en los tres niveles de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-155-20/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-155-20/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento de la  influenza estacional", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-384-20/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-384-20/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico, tratamiento y referencia de la paciente con amenaza de aborto en el primer y segundo nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-026-20/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-026-20/ER.pdf" },
                new ItemViewModel { Name = "Manejo hemático del paciente ", WebsiteUrl1 = "http://cenetec-difusion.com/CMGPC/GPC-SS-830-20/RR.pdf", WebsiteUrl2 = "http://cenetec-difusion.com/CMGPC/GPC-SS-830-20/ER.pdf" },
                new ItemViewModel { Name = "Detección, referencia oportuna y pautas de alta hospitalaria del recién nacido de término", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-226-20/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-226-20/ER.pdf" },
                new ItemViewModel { Name = "Tratamiento del asma en edad pediátrica", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-009-20/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-009-20/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de miastenia gravis ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-391-20/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-391-20/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento de diarrea aguda en el paciente adulto en primer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-106-20/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-106-20/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico, tratamiento y rehabilitación del pie diabético ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-005-20/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-005-20/ER.pdf" },
                new ItemViewModel { Name = "Guia para el cuidado critico de pacientes adultos graves con coronavirus (COVID-19) en las américas", WebsiteUrl1 = "http://cenetec-difusion.com/CMGPC/GPC-COVID-19/Guias-COVID-19-vc.pdf", WebsiteUrl2 = "http://cenetec-difusion.com/CMGPC/GPC-COVID-19/Guias-COVID-19-vl.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento del cólico renoureteral en el servicio de urgencias", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-635-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-635-19/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento del trastorno de ansiedad generalizada en la persona mayor", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-499-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-499-19/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico de muerte encefálica y manejo del potencial donante de órganos", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-488-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-488-19/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento inicial de las emergencias obstétricas", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-436-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-436-19/ER.pdf" },
                new ItemViewModel { Name = "Manejo integral en rehabilitación del dolor lumbar inespecifico", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-313-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-313-19/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de candidosis vulvovaginal en mujeres mayores a 12 años de edad", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-609-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-609-19/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y manejo de anomalias en la inserción placentaria y vasa previa", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-589-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-589-19/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento del hepatocarcinoma", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-582-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-582-19/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento de golpe de calor en adultos", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SEMAR-571-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SEMAR-571-19/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento de raquitismo carencial", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-459-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-459-19/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento del carcinoma basocelular", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-360-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-360-19/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico, tratamiento y pronóstico de la sepsis neonatal", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-283-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-283-19/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la ictericia neonatal", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-262-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-262-19/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de trombocitopenia inmune primaria", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-143-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-143-19/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de cáncer pulmonar de células no pequeñas", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-030-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-030-19/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico, metas de control ambulatorio y  referencia oportuna de la diabetes mellitus tipo 2 en el primer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-093-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-093-19/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento de la enfermedad renal crónica", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-335-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-335-19/ER.pdf" },
                new ItemViewModel { Name = "Vigilancia y atención amigable en el trabajo de parto en embarazo de bajo riesgo", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-052-19/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-052-19/ER.pdf" },
                new ItemViewModel { Name = "Detección de factores de riesgo y prevención primaria del tétanos neonatal en el primer nivel de atención médica", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-829-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-829-18/ER.pdf" },
                new ItemViewModel { Name = "Intervenciones de enfermeria para la detección y control de tuberculosis pulmonar", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-828-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-828-18/ER.pdf" },
                new ItemViewModel { Name = "Prevención y diagnóstico de la infección de sitio quirúrgico", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-827-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-827-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento del sindrome nefritico agudo postestreptocócico en edad pediátrica", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-826-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-826-18/ER.pdf" },
                new ItemViewModel { Name = "Intervenciones de enfermeria durante la reanimación cardiopulmonar en el paciente neonato en un segundo y tercer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-825-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-825-18/ER.pdf" },
                new ItemViewModel { Name = "Intervenciones de enfermeria para la atención de la mujer con herida quirúrgica infectada post cesárea en los tres niveles de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-824-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-824-18/ER.pdf" },
                new ItemViewModel { Name = "Intervenciones de enfermeria para la promoción de la lactancia materna en los tres niveles de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-823-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-823-18/ER.pdf" },
                new ItemViewModel { Name = "Intervenciones de enfermeria en tanatologia a la persona al final de la vida", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-822-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-822-18/ER.pdf" },
                new ItemViewModel { Name = "Intervenciones de enfermeria para la prevención de accidentes en el menor de 5 años", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-821-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-821-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la enfermedad por reflujo gastroesofágico en el adulto", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-S-820-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-S-820-18/ER.pdf" },
                new ItemViewModel { Name = "Lactancia materna en el niño con enfermedad. Donación de leche humana", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-704-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-704-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de osteoporosis en mujeres posmenopaúsicas", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-673-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-673-18/ER.pdf" },
                new ItemViewModel { Name = "Tratamiento médico del estreñimiento funcional en el escolar y adolescente en el primer nivel y segundo nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-643-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-643-18/ER.pdf" },
                new ItemViewModel { Name = "Intervenciones de enfermeria para la atención del adulto con linfoma no Hodgkin folicular ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-634-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-634-18/ER.pdf" },
                new ItemViewModel { Name = "Intervenciones de enfermeria para la atención inicial de pacientes con traumatismo craneoencefálico grave en urgencias", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-604-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-604-18/ER.pdf" },
                new ItemViewModel { Name = "Intervenciones de enfermeria para la atención de adultos mayores con fractura de cadera", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/IMSS-603-13/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/IMSS-603-13/ER.pdf" },
                new ItemViewModel { Name = "Tratamiento nutricional del paciente adulto pretrasplante hepático", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-594-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-594-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la lesión  obstétrica del plexo braquial en niños y niñas de 0 a 15 años", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-565-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-565-18/ER.pdf" },
                new ItemViewModel { Name = "Nutrición enteral: formulas, métodos de infusión e interacción fármaco-nutriente", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/IMSS-563-12/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/IMSS-563-12/ER.pdf" },
                new ItemViewModel { Name = "Nutrición parenteral: prevención de complicaciones metabólicas, orgánicas y relacionadas a las mezclas de nutrición parenteral", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-556-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-556-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de los defectos de los tabiques interauricular e interventriculaer en menores de 18 años en el segundo y tercer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-482-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-482-18/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento de la enterocolitis necrosante del recién nacido en el segundo y tercer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-481-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-481-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la ruptura prematura de membranas pretérmino", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SEDENA-446-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SEDENA-446-18/ER.pdf" },
                new ItemViewModel { Name = "Indicadores e institución de la cirugia de control de daños en pacientes con herida por proyectil de arma de fuego en abdomen", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SEDENA-445-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SEDENA-445-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la hipoglucemia neonatal transitoria", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-442-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-442-18/ER.pdf" },
                new ItemViewModel { Name = "Tratamiento con artroplastia total de rodilla en pacientes mayores de 60 años", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-435-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-435-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la enfermedad tromboembólica venosa", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-425-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-425-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento del sarcoma de Ewing en pediatria", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-379-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-379-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la  enfermedad hemolitica por isoinmunización a Rh en el  recién nacido", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-373-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-373-18/ER.pdf" },
                new ItemViewModel { Name = "Cuidados del recién nacido prematuro sano hospitalizado", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-362-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-362-18/ER.pdf" },
                new ItemViewModel { Name = "Evaluación diagnóstica de parálisis cerebral en lactantes", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-332-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-DIF-332-18/ER.pdf" },
                new ItemViewModel { Name = "Prevención, detección y atención de la  violencia contra las mujeres de 12 a 59 años de edad con énfasis en la violencia sexual ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-294-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-294-18/ER.pdf" },
                new ItemViewModel { Name = "Tratamiento de linfoma no Hodgkin en pediatria", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-290-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-290-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de lesión renal aguda en pediatria en el segundo y tercer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-231-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-231-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la insuficiencia cardiaca aguda en pacientes adultos", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/SS-219-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/SS-219-18/ER.pdf" },
                new ItemViewModel { Name = "Valoración geriátrica integral en unidades de atención médica", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-190-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-190-18/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y referencia oportuna de enfermedad renal crónica en pacientes menores de 18 años", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-188-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-188-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de los sintomas del tracto urinario inferior asociados a crecimiento prostático ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/IMSS-176-09/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/IMSS-176-09/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento del estado hiperglucémico hiperosmolar en adultos con diabetes mellitus tipo 2 ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/SS-160-09/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/SS-160-09/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento de diarrea aguda en  pacientes de 2 meses a 5 años de edad en el primer y segundo nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-156-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-156-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la leucemia linfoblástica aguda en el adulto", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-142-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-142-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de hemofilia  hereditaria en menores de 16 años ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-141-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-141-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento inicial de tumores de sistema nervioso central en pacientes pediátricos en primer y segundo nivel de atención ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-ISSSTE-136-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-ISSSTE-136-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de la desnutrición en menores de cinco años de edad en el primer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-119-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-119-18/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento de quemaduras en niños y adolescentes", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-090-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-090-18/ER.pdf" },
                new ItemViewModel { Name = "Tratamiento de la fibromialgia", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-075-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-075-18/ER.pdf" },
                new ItemViewModel { Name = "Tratamiento quirúrgico de la obesidad en el adulto", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-051-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-051-18/ER.pdf" },
                new ItemViewModel { Name = "Tratamiento quirúrgico de la obesidad mórbida en la población adolescente", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/IMSS-050-08/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/IMSS-050-08/ER.pdf" },
                new ItemViewModel { Name = "Tromboprofilaxis en fibrilación auricular en mayores de 18 años", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-014-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-014-18/ER.pdf" },
                new ItemViewModel { Name = "Prevención, detección, diagnóstico y tratamiento de lesiones precursoras del cáncer de cuello uterino en el primer y segundo nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-146-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-146-18/ER.pdf" },
                new ItemViewModel { Name = "Prevención primaria y tamizaje del parto pretérmino en el primer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-118-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-118-18/ER.pdf" },
                new ItemViewModel { Name = "Prevención y diagnóstico de sobrepeso y obesidad en niños y adolescentes", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/SS-025-08/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/SS-025-08/ER.pdf" },
                new ItemViewModel { Name = "Prevención y detección temprana del cáncer de pulmón en el primer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-022-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-SS-022-18/ER.pdf" },
                new ItemViewModel { Name = "Prevención y detección temprana del cáncer de próstata en el primer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/SS-021-08/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/SS-021-08/ER.pdf" },
                new ItemViewModel { Name = "Tratamiento de la diabetes mellitus tipo 2 en el primer nivel de atención", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-718-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-718-18/ER.pdf" },
                new ItemViewModel { Name = "Intervenciones de enfermeria en la atención  del adulto con infarto agudo de miocardio (IAM) con elevación del segmento ST", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-672-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-672-18/ER.pdf" },
                new ItemViewModel { Name = "Prevención, diagnóstico y tratamiento de la sepsis materna", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-272-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-272-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento de sindrome coronario agudo sin elevación del segmento ST", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-191-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-191-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento del cáncer de próstata ", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-140-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-140-18/ER.pdf" },
                new ItemViewModel { Name = "Diagnóstico y tratamiento del sobrepeso y la obesidad  exógena", WebsiteUrl1 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-046-18/RR.pdf", WebsiteUrl2 = "https://www.cenetec-difusion.com/CMGPC/GPC-IMSS-046-18/ER.pdf" }
            };

            // Inicialmente, como no hay búsqueda, FilteredItems es igual a Items
            FilteredItems = new ObservableCollection<ItemViewModel>(Items);

            // The command wraps the parameterless FilterItems method, so any command parameter
            // supplied by the view is ignored.
            FilterItemsCommand = new Command(FilterItems);

            // The download-state pass runs after FilteredItems is created. Both collections share
            // the entry objects, so the flags set here are visible through either. It makes two
            // file-existence checks per entry, synchronously, on the constructing thread.
            foreach (var item in Items)
            {
                // The cache file name is the entry's Name verbatim followed by " RR.pdf". For
                // example, the Name "Manejo hemático del paciente " has a trailing space, which
                // gives "Manejo hemático del paciente  RR.pdf" with two spaces. Whatever saves
                // these files must build the name the same way or this check will not find them.
                var filePathRR = Path.Combine(FileSystem.CacheDirectory, item.Name + " RR.pdf");
                // Same pattern with the " ER.pdf" suffix; the two paths differ only in that
                // suffix.
                var filePathER = Path.Combine(FileSystem.CacheDirectory, item.Name + " ER.pdf");

                // Either file is enough: an entry with only the ER copy cached is still marked
                // downloaded. The flag is computed once, here. Nothing in this class recomputes it
                // when files are later added to or removed from the cache.
                item.IsDownloaded = File.Exists(filePathRR) || File.Exists(filePathER);
            }
        }

        /// <summary>
        /// Rebuilds FilteredItems from Items and keeps their original order. Matching is an ordinal
        /// substring test, after both the query and each name are lowercased with invariant-culture
        /// rules and stripped of combining marks by RemoveDiacritics.
        /// </summary>
        private void FilterItems()
        {
            // Null, empty or all-whitespace queries show every entry. A query of three spaces
            // therefore shows the whole list instead of only names containing three spaces in a
            // row.
            if (string.IsNullOrWhiteSpace(SearchQuery))
            {
                // Builds a new collection rather than assigning Items itself, so the two
                // properties never point at the same collection instance and the master list stays
                // untouched.
                FilteredItems = new ObservableCollection<ItemViewModel>(Items);
                // The early return keeps the matching path below from calling ToLowerInvariant on
                // a null query.
                return;
            }

            // The query is lowercased and then stripped of accents, but not trimmed, so " asma"
            // only matches names with a space before "asma". Example: "Cáncer" becomes "cáncer"
            // and then "cancer". Lowercasing first means an uppercase accented letter such as "Á"
            // ends up as plain "a".
            string lowerSearchQuery = RemoveDiacritics(SearchQuery.ToLowerInvariant());
            // Each name is normalised afresh on every run. "Diagnóstico y tratamiento de cáncer
            // pulmonar de células no pequeñas" becomes "diagnostico y tratamiento de cancer
            // pulmonar de celulas no pequenas", which contains "cancer". A query of "niño" becomes
            // "nino" and matches "niños". No match yields an empty collection, not null. An entry
            // with a null Name would throw here.
            FilteredItems = new ObservableCollection<ItemViewModel>(
                Items.Where(item => RemoveDiacritics(item.Name.ToLowerInvariant()).Contains(lowerSearchQuery))
            );
        }

        /// <summary>
        /// Removes accents by decomposing each character and dropping the combining marks, keeping
        /// the base letters. Both the query and every name pass through it, so the comparison in
        /// FilterItems stays consistent.
        /// </summary>
        private string RemoveDiacritics(string text)
        {
            // FormD splits a precomposed letter into its parts: "ó" becomes "o" plus a combining
            // acute accent, and "ñ" becomes "n" plus a combining tilde. Letters with no
            // decomposition pass through unchanged. A null argument would throw at this call.
            var normalizedString = text.Normalize(NormalizationForm.FormD);
            // Collects the kept characters. The result is never longer than the decomposed string
            // and is often shorter than it by the number of removed marks.
            var stringBuilder = new StringBuilder();

            // Iterates over UTF-16 code units, examining each one separately.
            foreach (var c in normalizedString)
            {
                // Only the NonSpacingMark category is dropped. Digits, spaces, punctuation such as
                // "(" or ":" and characters in other mark categories are kept, so "COVID-19"
                // survives as written apart from case.
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    // Kept characters are appended in their original order, so words stay
                    // contiguous and substring matching still works across them.
                    stringBuilder.Append(c);
                }
            }

            // The result is not recomposed to FormC. That is fine here because the query and the
            // names go through identical steps before they are compared.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Raised with the literal names "Items", "FilteredItems" and "SearchQuery" by the three
        /// setters. The initial assignments in the constructor reach no handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected and virtual, so a subclass can intercept or extend notifications.
        /// CallerMemberName supplies a name only when the argument is omitted. Called without an
        /// argument from a property setter, the name would be that property's name; called from
        /// FilterItems, it would be "FilterItems".
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional operator reads the delegate once, so having no subscribers is a
            // silent no-op rather than an exception. Handlers run synchronously in subscription
            // order. An exception thrown by a handler propagates out of whichever setter called
            // this method.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
