/*
 * Callback type that takes one SpeakerModel and returns nothing.
 */
namespace WoVClientApplication.Helpers
{
    public delegate void ModelAction(SpeakerModel _model);
}
