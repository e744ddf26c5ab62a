/*
 * Common base for view models, giving them ObservableObject's change notification without adding
 * members.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace RetroTools.Shared.ViewModels;

public class ViewModelBase : ObservableObject
{
}
