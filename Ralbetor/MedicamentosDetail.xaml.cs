/*
 * Shows one medicine's details by making the passed model the page's binding context.
 */
using Ralbetor.Models;

namespace Ralbetor;

public partial class MedicamentosDetail : ContentPage
{
    public MedicamentosDetail(MedicamentoDetail medicamento)
    {
        InitializeComponent();
        BindingContext = medicamento;
    }
}
