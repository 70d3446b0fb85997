/*
 * Stand-in for the telephony engine's native start-up library, GaldeviaFlareEngineDLL.dll, for
 * the machines where the engine is the managed stand-in (Galdevia.UCA.SparkManager.APIInterface)
 * rather than the native program. The client's SparkDll starts the engine with its command line
 * and then waits until the engine listens on the XML port the line names (/xmlport=N); this
 * stand-in does what that start-up needs and no more: it takes the port by listening on it on
 * the local machine, and stopping releases it. The engine's own work is the managed stand-in's.
 * The command line comes as UTF-16, as the client marshals it (LPWStr).
 */
#include <stdint.h>
#include <string.h>
#include <unistd.h>
#include <arpa/inet.h>
#include <netinet/in.h>
#include <sys/socket.h>

static int engine_socket = -1;

static long xml_port(const uint16_t *args)
{
    static const char key[] = "/xmlport=";
    size_t n = strlen(key);
    for (const uint16_t *p = args; p && *p; ++p)
    {
        size_t i = 0;
        while (i < n && p[i] == (uint16_t)key[i])
        {
            ++i;
        }
        if (i == n)
        {
            long port = 0;
            for (p += n; *p >= '0' && *p <= '9'; ++p)
            {
                port = port * 10 + (*p - '0');
            }
            return port;
        }
    }
    return -1;
}

int GaldeviaFlareEngineStart(const uint16_t *args)
{
    long port = xml_port(args);
    if (engine_socket != -1 || port <= 0 || port > 65535)
    {
        return 0;
    }
    int s = socket(AF_INET, SOCK_STREAM, 0);
    struct sockaddr_in address;
    memset(&address, 0, sizeof address);
    address.sin_family = AF_INET;
    address.sin_port = htons((uint16_t)port);
    address.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (s < 0 || bind(s, (struct sockaddr *)&address, sizeof address) != 0 || listen(s, 1) != 0)
    {
        if (s >= 0)
        {
            close(s);
        }
        return 0;
    }
    engine_socket = s;
    return 1;
}

int GaldeviaFlareEngineStop(void)
{
    if (engine_socket == -1)
    {
        return 0;
    }
    close(engine_socket);
    engine_socket = -1;
    return 1;
}
