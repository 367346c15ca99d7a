/*
 * Stand-in for r_keeper's native XITransport.dll (x64\XITransport.dll, x86\XITransport.dll), which
 * XiTransportWrapper calls for SaveOrder and PayOrder. It exports CallRk7XmlInterfaceA as XiTransportWrapper declares it and hands
 * the RK7Query to the r_keeper stand-in (stubs/Servers/RKeeperStandIn.cs) on host:port as an HTTP POST to
 * /xitransport, the stand-in's channel for this transport (it carries no HTTP credentials, as the wrapper passes none).
 *
 * Protocol kept from XITransport.Wrapper (XiTransportErrorCode):
 *   0 Ok: the reply is in xmlResponse (NUL-terminated), *xmlResponseBufferSize = its length;
 *   4 ResponseBufferTooSmall: *xmlResponseBufferSize = the size needed (with the NUL), the caller retries larger;
 *     (sizes are in bytes; Mono's LPStr StringBuilder buffer holds at least its capacity in bytes)
 *   5 ErrorBufferTooSmall: the error text did not fit, *errorTextSize = the size needed;
 *   6 XmlInterfaceError: the cash server's XML interface refused the request (HTTP status other than 200);
 *   7 ResponseError: no usable reply (empty or malformed);
 *   8 InternalError: bad arguments, host not found, connection or socket failure.
 * On an error the text goes to errorText (NUL-terminated) and *errorTextSize = its length.
 *
 * The reply is UTF-8. The wrapper reads it through the ANSI code page (1251) and converts it back
 * (ConvertFromWin1251ToUtf8); Mono marshals LPStr as UTF-8, so each reply byte is passed as the cp1251 character it
 * stands for, encoded in UTF-8, which is what the wrapper receives on Windows.
 *
 * Build: gcc -shared -fPIC -O2 -o libXITransport.so xitransport.c (stubs/XITransport/XITransport.targets does it).
 */
#include <errno.h>
#include <netdb.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <sys/types.h>
#include <unistd.h>

#if defined(__i386__)
#define XI_CALL __attribute__((stdcall))
#else
#define XI_CALL
#endif

#define XI_OK 0
#define XI_RESPONSE_BUFFER_TOO_SMALL 4
#define XI_ERROR_BUFFER_TOO_SMALL 5
#define XI_XML_INTERFACE_ERROR 6
#define XI_RESPONSE_ERROR 7
#define XI_INTERNAL_ERROR 8

#define XI_PATH "/xitransport"
#define XI_TIMEOUT_SECONDS 120

/* Unicode code points of cp1251 bytes 0x80..0xFF. */
static const unsigned short cp1251[128] = {
    0x0402, 0x0403, 0x201A, 0x0453, 0x201E, 0x2026, 0x2020, 0x2021, 0x20AC, 0x2030, 0x0409, 0x2039, 0x040A, 0x040C, 0x040B, 0x040F,
    0x0452, 0x2018, 0x2019, 0x201C, 0x201D, 0x2022, 0x2013, 0x2014, 0x0098, 0x2122, 0x0459, 0x203A, 0x045A, 0x045C, 0x045B, 0x045F,
    0x00A0, 0x040E, 0x045E, 0x0408, 0x00A4, 0x0490, 0x00A6, 0x00A7, 0x0401, 0x00A9, 0x0404, 0x00AB, 0x00AC, 0x00AD, 0x00AE, 0x0407,
    0x00B0, 0x00B1, 0x0406, 0x0456, 0x0491, 0x00B5, 0x00B6, 0x00B7, 0x0451, 0x2116, 0x0454, 0x00BB, 0x0458, 0x0405, 0x0455, 0x0457,
    0x0410, 0x0411, 0x0412, 0x0413, 0x0414, 0x0415, 0x0416, 0x0417, 0x0418, 0x0419, 0x041A, 0x041B, 0x041C, 0x041D, 0x041E, 0x041F,
    0x0420, 0x0421, 0x0422, 0x0423, 0x0424, 0x0425, 0x0426, 0x0427, 0x0428, 0x0429, 0x042A, 0x042B, 0x042C, 0x042D, 0x042E, 0x042F,
    0x0430, 0x0431, 0x0432, 0x0433, 0x0434, 0x0435, 0x0436, 0x0437, 0x0438, 0x0439, 0x043A, 0x043B, 0x043C, 0x043D, 0x043E, 0x043F,
    0x0440, 0x0441, 0x0442, 0x0443, 0x0444, 0x0445, 0x0446, 0x0447, 0x0448, 0x0449, 0x044A, 0x044B, 0x044C, 0x044D, 0x044E, 0x044F,
};

typedef struct {
    char *data;
    size_t length;
    size_t capacity;
} buffer;

static int append(buffer *b, const char *data, size_t length)
{
    if (b->length + length + 1 > b->capacity) {
        size_t capacity = b->capacity ? b->capacity : 8192;
        while (b->length + length + 1 > capacity) {
            capacity *= 2;
        }
        char *grown = realloc(b->data, capacity);
        if (!grown) {
            return 0;
        }
        b->data = grown;
        b->capacity = capacity;
    }
    memcpy(b->data + b->length, data, length);
    b->length += length;
    b->data[b->length] = '\0';
    return 1;
}

/* Writes the error text; returns code, or ErrorBufferTooSmall when the text doesn't fit. */
static int fail(int code, char *errorText, unsigned int *errorTextSize, const char *format, ...)
{
    char text[4096];
    va_list args;
    va_start(args, format);
    vsnprintf(text, sizeof text, format, args);
    va_end(args);

    size_t needed = strlen(text) + 1;
    if (!errorText || !errorTextSize || needed > *errorTextSize) {
        if (errorTextSize) {
            *errorTextSize = (unsigned int)needed;
        }
        return XI_ERROR_BUFFER_TOO_SMALL;
    }

    memcpy(errorText, text, needed);
    *errorTextSize = (unsigned int)(needed - 1);
    return code;
}

static int connect_to(const char *host, int port, char *error, size_t errorSize)
{
    char service[16];
    struct addrinfo hints, *addresses, *a;
    snprintf(service, sizeof service, "%d", port);
    memset(&hints, 0, sizeof hints);
    hints.ai_family = AF_UNSPEC;
    hints.ai_socktype = SOCK_STREAM;

    int rc = getaddrinfo(host, service, &hints, &addresses);
    if (rc != 0) {
        snprintf(error, errorSize, "Cannot resolve host %s: %s", host, gai_strerror(rc));
        return -1;
    }

    int s = -1;
    snprintf(error, errorSize, "Cannot connect to %s:%d", host, port);
    for (a = addresses; a; a = a->ai_next) {
        s = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
        if (s < 0) {
            continue;
        }
        struct timeval timeout = { XI_TIMEOUT_SECONDS, 0 };
        setsockopt(s, SOL_SOCKET, SO_RCVTIMEO, &timeout, sizeof timeout);
        setsockopt(s, SOL_SOCKET, SO_SNDTIMEO, &timeout, sizeof timeout);
        if (connect(s, a->ai_addr, a->ai_addrlen) == 0) {
            break;
        }
        snprintf(error, errorSize, "Cannot connect to %s:%d: %s", host, port, strerror(errno));
        close(s);
        s = -1;
    }
    freeaddrinfo(addresses);
    return s;
}

static int send_all(int s, const char *data, size_t length)
{
    while (length > 0) {
        ssize_t sent = send(s, data, length, MSG_NOSIGNAL);
        if (sent <= 0) {
            if (sent < 0 && errno == EINTR) {
                continue;
            }
            return 0;
        }
        data += sent;
        length -= (size_t)sent;
    }
    return 1;
}

/* Finds a header's value in the header block (case-insensitive name); NULL if absent. */
static const char *header(const char *headers, const char *name)
{
    size_t n = strlen(name);
    const char *line = strstr(headers, "\r\n");
    while (line && line[2] != '\r') {
        line += 2;
        if (strncasecmp(line, name, n) == 0 && line[n] == ':') {
            const char *value = line + n + 1;
            while (*value == ' ' || *value == '\t') {
                value++;
            }
            return value;
        }
        line = strstr(line, "\r\n");
    }
    return NULL;
}

/* Decodes a chunked body in place; returns its length or -1. */
static long dechunk(char *body, size_t length)
{
    size_t in = 0, out = 0;
    for (;;) {
        char *end;
        unsigned long size = strtoul(body + in, &end, 16);
        char *line = strstr(body + in, "\r\n");
        if (end == body + in || !line) {
            return -1;
        }
        in = (size_t)(line - body) + 2;
        if (size == 0) {
            return (long)out;
        }
        if (in + size > length) {
            return -1;
        }
        memmove(body + out, body + in, size);
        out += size;
        in += size + 2;
    }
}

XI_CALL __attribute__((visibility("default"))) int CallRk7XmlInterfaceA(
    const char *host, int port, const char *xmlRequest, char *xmlResponse,
    unsigned int *xmlResponseBufferSize, char *errorText, unsigned int *errorTextSize)
{
    if (!host || !*host || port < 1 || port > 65535 || !xmlRequest || !xmlResponse || !xmlResponseBufferSize) {
        return fail(XI_INTERNAL_ERROR, errorText, errorTextSize, "Invalid arguments");
    }

    char error[512];
    int s = connect_to(host, port, error, sizeof error);
    if (s < 0) {
        return fail(XI_INTERNAL_ERROR, errorText, errorTextSize, "%s", error);
    }

    size_t requestLength = strlen(xmlRequest);
    char head[512];
    int headLength = snprintf(head, sizeof head,
        "POST " XI_PATH " HTTP/1.0\r\nHost: %s:%d\r\nContent-Type: text/xml; charset=utf-8\r\n"
        "Content-Length: %lu\r\nConnection: close\r\n\r\n",
        host, port, (unsigned long)requestLength);
    if (!send_all(s, head, (size_t)headLength) || !send_all(s, xmlRequest, requestLength)) {
        int e = errno;
        close(s);
        return fail(XI_INTERNAL_ERROR, errorText, errorTextSize, "Cannot send the request to %s:%d: %s", host, port, strerror(e));
    }

    buffer reply = { 0 };
    char chunk[16384];
    ssize_t received;
    while ((received = recv(s, chunk, sizeof chunk, 0)) != 0) {
        if (received < 0) {
            if (errno == EINTR) {
                continue;
            }
            int e = errno;
            close(s);
            free(reply.data);
            return fail(XI_INTERNAL_ERROR, errorText, errorTextSize, "Cannot read the reply from %s:%d: %s", host, port, strerror(e));
        }
        if (!append(&reply, chunk, (size_t)received)) {
            close(s);
            free(reply.data);
            return fail(XI_INTERNAL_ERROR, errorText, errorTextSize, "Out of memory");
        }
    }
    close(s);

    char *headersEnd = reply.data ? strstr(reply.data, "\r\n\r\n") : NULL;
    int status = 0;
    if (!headersEnd || sscanf(reply.data, "HTTP/%*d.%*d %d", &status) != 1) {
        free(reply.data);
        return fail(XI_RESPONSE_ERROR, errorText, errorTextSize, "No valid reply from %s:%d", host, port);
    }

    headersEnd[2] = '\0';
    char *body = headersEnd + 4;
    long bodyLength = (long)(reply.length - (size_t)(body - reply.data));
    const char *encoding = header(reply.data, "Transfer-Encoding");
    if (encoding && strncasecmp(encoding, "chunked", 7) == 0) {
        bodyLength = dechunk(body, (size_t)bodyLength);
    } else {
        const char *contentLength = header(reply.data, "Content-Length");
        if (contentLength && atol(contentLength) < bodyLength) {
            bodyLength = atol(contentLength);
        }
    }
    if (bodyLength < 0) {
        free(reply.data);
        return fail(XI_RESPONSE_ERROR, errorText, errorTextSize, "Malformed reply from %s:%d", host, port);
    }
    body[bodyLength] = '\0';

    if (status != 200) {
        char *statusLine = strndup(reply.data, strcspn(reply.data, "\r\n"));
        int rc = fail(XI_XML_INTERFACE_ERROR, errorText, errorTextSize, "%s: %.3000s", statusLine ? statusLine : "HTTP error", body);
        free(statusLine);
        free(reply.data);
        return rc;
    }

    if (bodyLength == 0) {
        free(reply.data);
        return fail(XI_RESPONSE_ERROR, errorText, errorTextSize, "Empty reply from %s:%d", host, port);
    }

    /* Each byte as its cp1251 character, in UTF-8. */
    size_t needed = 1;
    for (long i = 0; i < bodyLength; i++) {
        unsigned char c = (unsigned char)body[i];
        needed += c < 0x80 ? 1 : cp1251[c - 0x80] < 0x800 ? 2 : 3;
    }
    if (needed > *xmlResponseBufferSize) {
        *xmlResponseBufferSize = (unsigned int)needed;
        free(reply.data);
        return XI_RESPONSE_BUFFER_TOO_SMALL;
    }

    char *out = xmlResponse;
    for (long i = 0; i < bodyLength; i++) {
        unsigned char c = (unsigned char)body[i];
        if (c < 0x80) {
            *out++ = (char)c;
            continue;
        }
        unsigned short u = cp1251[c - 0x80];
        if (u < 0x800) {
            *out++ = (char)(0xC0 | (u >> 6));
        } else {
            *out++ = (char)(0xE0 | (u >> 12));
            *out++ = (char)(0x80 | ((u >> 6) & 0x3F));
        }
        *out++ = (char)(0x80 | (u & 0x3F));
    }
    *out = '\0';
    *xmlResponseBufferSize = (unsigned int)(out - xmlResponse);
    free(reply.data);
    return XI_OK;
}
