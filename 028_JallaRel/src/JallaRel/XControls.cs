// The option pages import the namespace of the UI library they were written with; the classes they take from it,
// VsDialogPage and OptionsPageControlAttribute, stand in 023 under JallaRel.DbTools, which the pages' own namespace
// reaches.
namespace JallaRel.XControls
{
}
