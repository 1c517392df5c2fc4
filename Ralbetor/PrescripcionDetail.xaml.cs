using Ralbetor.Models; // Asegúrate de usar el espacio de nombres correcto

namespace Ralbetor;

public partial class PrescripcionDetail : ContentPage
{
    private PrescripcionDetailles _selectedPrescription;

    /// <summary>
    /// The page only reads the model for display; every label in the XAML binds to a property of
    /// this object, including the title.
    /// </summary>
    public PrescripcionDetail(PrescripcionDetailles selectedPrescription)
    {
        // InitializeComponent must run first so the XAML elements exist before the BindingContext
        // is applied to them.
        InitializeComponent();

        _selectedPrescription = selectedPrescription;

        // Asigna la prescripción seleccionada al BindingContext
        // El tipo de selectedPrescription ya será PrescripcionDetailles
        BindingContext = _selectedPrescription;
    }
}
