// Stand-in for the iTween samples' namespace: two police files import it and use nothing from it.
namespace iTween_Samples {
}
