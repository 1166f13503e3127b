// Namespaces that scripts import and nothing of theirs is in.

namespace ga.resources
{
}

namespace ga.extension
{
}

namespace ga.api.boot
{
}

namespace ga.api.user
{
}

namespace ga.api.player
{
}

namespace ga.api.hikitsugi
{
}

namespace GameData
{
}

namespace Sound
{
}
